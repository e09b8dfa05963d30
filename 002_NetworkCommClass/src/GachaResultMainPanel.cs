/*
 * Runs the gacha result scene as a four-state machine. The won units come from a shared list in
 * GlobalSceneDataManager, and Start and ShowUnitInfo take them from the front one at a time. Each
 * touch advances the state: it skips a playing animation, shows the next unit once the animation
 * has ended, and loads the previous scene after the last unit. Gravity is raised while the object
 * is enabled and reset on destroy.
 */
using UnityEngine;

public class GachaResultMainPanel : MonoBehaviour {	
	public enum GACHASTATE
	{
		WAIT,
		GACHA_ANI_ING,
		GACHA_ANI_END,
		GACHA_UNIT_SHOW,
	}

    public Animator gachaAnimation ;
	public GachaResultUnitDetailPanel detailPanel;

	//animation state
	private GACHASTATE currentState = GACHASTATE.WAIT;
	private PlayerUnitData gachaGetUnitData;
	private bool bSceneMove = false;
	public CharacterIconHelper unitTexture;
	public UITexture[] rarerityTexture;
	public Texture normalStar;
	public Texture rareStar;


	
	void Start () {
		// Expects at least one unit in the list. The first unit is taken and removed, so later
		// steps see only the rest.
		gachaGetUnitData = Singleton<GlobalSceneDataManager>.Instance.gashapongUnitList[0];
		Debug.Log(gachaGetUnitData.UnitId);
		unitTexture.SetBodyTexture(gachaGetUnitData.UnitId);
		gachaAnimation.gameObject.SetActive(false);
		Singleton<GlobalSceneDataManager>.Instance.gashapongUnitList.RemoveAt(0);
		Invoke("InvokeStart" , 0.5f );
        Singleton<SoundManager>.Instance.PlayAssetbundleBGM(SoundManager.BGM_INDEX.GACHA);
    }

	void InvokeStart()
	{
		GachaAnimationStart();
	}

	void InvokeShowInfoPanel()
	{
		ShowUnitInfo();
	}

	void Update()
	{
	
		if( currentState == GACHASTATE.GACHA_ANI_ING)
		{
			bool bEnd = true;
            // The animation counts as finished at 75 percent of its normalized time. Reaching that
            // point runs the same step as a touch, which shows the first unit.
            if (gachaAnimation.GetCurrentAnimatorStateInfo(0).normalizedTime < 0.75f)
            {
				bEnd = false;
			}
			
			if (bEnd)
            {
				currentState = GACHASTATE.GACHA_ANI_END;
				Debug.Log("animation end");
				OnTouchScreen();
			}
			
		}
	}
	void GachaAnimationStart()
	{
		gachaAnimation.gameObject.SetActive(true);
		
		if(Singleton<GlobalSceneDataManager>.Instance.bGashapongRare)
		{
			foreach(UITexture t in rarerityTexture)
			{
				t.mainTexture = rareStar;
			}
		}
		else
		{
			foreach(UITexture t in rarerityTexture)
			{
				t.mainTexture = normalStar;
			}
		}
		
		gachaAnimation.Play("GachaNormal_");
		currentState = GACHASTATE.GACHA_ANI_ING;
	}

	void GachaAnimationSkip()
	{
		CancelInvoke();
        // Speeds up the animator so the remaining frames play out almost at once, while the state
        // jumps to the end and moves on to the unit display.
        gachaAnimation.speed = 99f;
		Debug.Log("skip");
		currentState = GACHASTATE.GACHA_ANI_END;
		OnTouchScreen();
	}

	void ShowUnitInfo()
	{
		UnitInfo unitInfo = Singleton<UnitInfoManager>.Instance.GetUnitInfo(gachaGetUnitData.UnitId);
		UnitInfoForBattle unitInfoBattle = new UnitInfoForBattle(unitInfo );
		unitInfoBattle.SetUserData( gachaGetUnitData.Level);
		
		detailPanel.ShowPanel(unitInfoBattle);
		unitTexture.SetBodyTexture(gachaGetUnitData.UnitId);

		
		
		// The unit just shown stays in gachaGetUnitData until the next one is pulled. Once the
		// list is empty, the next touch leaves the scene.
		if (Singleton<GlobalSceneDataManager>.Instance.gashapongUnitList.Count == 0)
			currentState = GACHASTATE.GACHA_UNIT_SHOW;
		else
		{
			gachaGetUnitData = Singleton<GlobalSceneDataManager>.Instance.gashapongUnitList[0];
			Singleton<GlobalSceneDataManager>.Instance.gashapongUnitList.RemoveAt(0);
			
			
		}	
	}
	
	public void OnTouchScreen()
	{
		// Set once the scene load has been requested, so further touches cannot request it again.
		if (bSceneMove )
			return;
		
		switch(currentState)
		{
		case GACHASTATE.WAIT:
			GachaAnimationStart();
			break;
		case GACHASTATE.GACHA_ANI_ING:
			GachaAnimationSkip();
			break;
		case GACHASTATE.GACHA_ANI_END:
			ShowUnitInfo();
			break;
		case GACHASTATE.GACHA_UNIT_SHOW:
           
            Singleton          <SceneManager>.Instance.LoadScene(
                (Define.SceneIndex) Singleton<GlobalSceneDataManager>.Instance.GetPreviousSceneLevel());
			bSceneMove = true;
			break;
		}
	}

	void OnEnable(){
		Physics.gravity = new Vector3(0,-60f,0);
	}

	void OnDestroy(){
		Physics.gravity = new Vector3(0,-9.8f,0);
	}
	

}
