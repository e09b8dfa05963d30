/*
 * Drives the combine animation. SetCombineUnitIdList fills the main and material slots and picks a
 * big success if the main unit's id is among the materials, otherwise a small one. ShowPanel fades
 * in and starts the animation, and the result panel follows after six seconds, or at once on skip.
 * Enabling and disabling the object switches the music between the KYOUKA and LOBBY tracks.
 */
using UnityEngine;
using System.Collections.Generic;

public class CombineAnimationController : MonoBehaviour {
	private List<int> combineUnitIdList;
	public CombineAnimationCharaUtil mainUnit;
	public CombineAnimationCharaUtil[] combineMaterialSlotList;
	public Animator targetAnimator;
	
	public GameObject successBig;
	public GameObject successSmall;
	
	public UITexture successUITexture;
	
	public Texture successSmallTex;
	public Texture successBigTex;
	
	/// <summary>
	/// Set by SetCombineUnitIdList and read by InvokeResultPanel to choose the success sound.
	/// </summary>
	bool bSuccessBig;
	
	void Start()
	{
		
	}
	
	void OnEnable()
	{
		Singleton<SoundManager>.Instance.PlayAssetbundleBGM(SoundManager.BGM_INDEX.KYOUKA);
	}
	
	void OnDisable()
	{
		Singleton<SoundManager>.Instance.PlayAssetbundleBGM(SoundManager.BGM_INDEX.LOBBY);
	}
	
	public void SetCombineUnitIdList(int mainUnitId, List<int> unitList)
	{
		// Every slot is hidden first; SetData re-activates only those filled below.
		foreach(CombineAnimationCharaUtil cac_ in combineMaterialSlotList)
		{
			cac_.gameObject.SetActive(false);
		}
		
		if(unitList.Contains(mainUnitId))
		{
			bSuccessBig = true;
			
			successBig.SetActive(true);
			successSmall.SetActive(false);
			
			successUITexture.mainTexture = successBigTex;
			successUITexture.MakePixelPerfect();
		}
		else
		{
			bSuccessBig = false;
			
			successBig.SetActive(false);
			successSmall.SetActive(true);
			
			successUITexture.mainTexture = successSmallTex;
			successUITexture.MakePixelPerfect();
		}
		
		mainUnit.SetData(mainUnitId);
		int count_ = 0;
		foreach(int u_ in unitList)
		{
			Debug.Log("combine mt : " + u_);
			// Materials fill slots in list order, so three materials use slots 0, 1 and 2.
			combineMaterialSlotList[count_++].SetData(u_);
		}	
	}
	
	public void ShowPanel()
	{
		gameObject.SetActive(true);
		GetComponent<TweenAlpha>().PlayForward();
		
		targetAnimator.speed = 1;// normality speed
		targetAnimator.Play("Kyouka_Anim");
		
		Invoke("InvokeResultPanel", 6);
	}
	
	void InvokeResultPanel()
	{
		if(bSuccessBig)
		{
			Singleton<SoundManager>.Instance.PlayEffect(SoundManager.EFFECT_INDEX.SUCCESS_BIG);
		}
		else
		{
			Singleton<SoundManager>.Instance.PlayEffect(SoundManager.EFFECT_INDEX.SUCCESS);
		}
		
		PlayerUnitData punitData_ = Singleton<CombineUnitSceneManager>.Instance.mainPanel.GetBeforeCombinePlayerUnitData();
		Singleton<CombineUnitSceneManager>.Instance.combineResultPanel.ShowPanel(punitData_,
            Singleton<UserInfoManager>.Instance.GetMyInventoryUnit(punitData_.UniqueID));
	}
	
	public void OnSkip()
	{
		// Cancels the pending six second Invoke so the result panel is not shown a second time.
		CancelInvoke();
		
		// Runs the animation at ten times its normal speed while the result panel is shown.
		targetAnimator.speed = 10;
		
		InvokeResultPanel();
	}
}
