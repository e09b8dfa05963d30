/*
 * Drives the difficulty toggle buttons for the selected stage. Start locks the harder buttons the
 * player has not unlocked by clearing, and 0.1 seconds later InvokeSetting force-clicks the button
 * for the stored difficulty. Each difficulty handler shows that difficulty's clear-ticket marker
 * and count, changes the scene background and records the difficulty on the scene manager. Once
 * InvokeSetting has run, the handler also requests the stage rewards.
 */
using UnityEngine;

public class LevelGroupController : MonoBehaviour {
    [SerializeField]
    private UITexture spriteBackground;
    [SerializeField]
    private float timeAnimation;
    [SerializeField]
    private Define.BattleDifficulty defaultDifficulty;

    private Define.BattleDifficulty difficultySelected = Define.BattleDifficulty.NORMAL;
    private Vector3 initScale;

    public GameObject[] difficultyButtonList;
    public GameObject[] clearTicketDifficultObjectSet;
    public UILabel clearTicketCountLabel;

    /// <summary>
    /// Set by InvokeSetting; until then the difficulty handlers skip the stage reward request.
    /// </summary>
    public bool bInvokeSettingCompelte = false;

	// Use this for initialization
	void Start () {
        difficultySelected = defaultDifficulty;
        // A clear level below 1 locks the second button and below 2 locks the third, so a clear
        // level of 1 leaves only the third locked.
        if ((int)Singleton<UserInfoManager>.Instance.GetStageClearInfo(Singleton<GlobalSceneDataManager>.Instance.selectStage)
		    < 1)
        {
            difficultyButtonList[1].collider2D.enabled = false;
            difficultyButtonList[1].transform.FindChild("lock").gameObject.SetActive(true);
        }

        if ((int)Singleton<UserInfoManager>.Instance.GetStageClearInfo(Singleton<GlobalSceneDataManager>.Instance.selectStage)
            < 2)
        {
            difficultyButtonList[2].collider2D.enabled = false;
            difficultyButtonList[2].transform.FindChild("lock").gameObject.SetActive(true);
        }

        // All clear-ticket markers start hidden; the marker for the selected difficulty is shown
        // by InvokeSetting.
        foreach (GameObject ob in clearTicketDifficultObjectSet)
        {
            ob.SetActive(false);
        }

        Invoke("InvokeSetting", 0.1f);
	}

    private void InvokeSetting()
    {
        Debug.Log("InvokeSetting");
        // The flag is set before the forced click, so the handlers run below also request the
        // stage rewards.
        bInvokeSettingCompelte = true;
        Debug.Log((Define.BattleDifficulty)Singleton<GlobalSceneDataManager>.Instance.selectDifficulty);
        // A stored difficulty outside the three cases leaves every button and marker as Start set
        // them.
        switch ((Define.BattleDifficulty)Singleton<GlobalSceneDataManager>.Instance.selectDifficulty)
        {
	    case Define.BattleDifficulty.NORMAL:
                difficultyButtonList[0].GetComponent<ToggleButtonSetHelper>().ForceClick();
                clearTicketDifficultObjectSet[0].gameObject.SetActive(true);
                OnNormal();
                break;
	    case Define.BattleDifficulty.HARD:
                difficultyButtonList[1].GetComponent<ToggleButtonSetHelper>().ForceClick();
                clearTicketDifficultObjectSet[1].gameObject.SetActive(true);
                OnHard();
                break;
	    case Define.BattleDifficulty.VERY_HARD:
                difficultyButtonList[2].GetComponent<ToggleButtonSetHelper>().ForceClick();
                clearTicketDifficultObjectSet[2].gameObject.SetActive(true);
                OnVeryHard();
                break;
        }
    }

    public int GetSelectedDifficult()
    {
        // Returns the one-based position of the first switched-on toggle, so 2 when the second
        // button is on, and 1 when none is on.
        for (int i = 0; i < difficultyButtonList.Length; ++i )
        {
            Debug.Log(difficultyButtonList[i].GetComponent<ToggleButtonSetHelper>().targetToggle.value);
            if (difficultyButtonList[i].GetComponent<ToggleButtonSetHelper>().targetToggle.value)
            {
                return i + 1;
            }
        }

        return 1;
    }

    public void OnNormal()
    {
        // 현재 토글이 선택되지 않은 상태면 리턴한다.
        if (!difficultyButtonList[0].
                    GetComponent<ToggleButtonSetHelper>().targetToggle.value)
            return;

        // Every marker is hidden first, so only the normal one stays visible.
        foreach (GameObject ob in clearTicketDifficultObjectSet)
        {
            ob.SetActive(false);
        }

        clearTicketDifficultObjectSet[0].SetActive(true);

        // Background indices are 1, 2 and 3 for normal, hard and very hard.
        Singleton<BattleLobbySceneManager>.Instance.BackgroundChangeByDifficult(1);
        clearTicketCountLabel.text = "x" + ScCommValuse.clearTicketNormalCount;

        Debug.Log("OnNormal");

        difficultySelected = Define.BattleDifficulty.NORMAL;
        // ClearTicketButton compares the stage clear level against this value to enable itself.
        Singleton<BattleLobbySceneManager>.Instance.difficultyStage = Define.BattleDifficulty.NORMAL;
        if (bInvokeSettingCompelte)
            Singleton<BattleLobbySceneManager>.Instance.RequestStageReward();
    }

    public void OnHard()
    {
        // 현재 토글이 선택되지 않은 상태면 리턴한다.
        if (!difficultyButtonList[1].
                    GetComponent<ToggleButtonSetHelper>().targetToggle.value)
            return;

        Debug.Log("OnHard");
        clearTicketDifficultObjectSet[1].SetActive(true);
        Singleton<BattleLobbySceneManager>.Instance.BackgroundChangeByDifficult(2);
        clearTicketCountLabel.text = "x" + ScCommValuse.clearTicketHardCount;

        difficultySelected = Define.BattleDifficulty.HARD;
        Singleton<BattleLobbySceneManager>.Instance.difficultyStage = Define.BattleDifficulty.HARD;
        if (bInvokeSettingCompelte)
            Singleton<BattleLobbySceneManager>.Instance.RequestStageReward();
    }

    public void OnVeryHard()
    {
        // 현재 토글이 선택되지 않은 상태면 리턴한다.
        if (!difficultyButtonList[2].
                    GetComponent<ToggleButtonSetHelper>().targetToggle.value)
            return;

        Debug.Log("OnVeryHard");
        clearTicketDifficultObjectSet[2].SetActive(true);
        Singleton<BattleLobbySceneManager>.Instance.BackgroundChangeByDifficult(3);
        clearTicketCountLabel.text = "x" + ScCommValuse.clearTicketVeryHardCount;
        
        difficultySelected = Define.BattleDifficulty.VERY_HARD;
        Singleton<BattleLobbySceneManager>.Instance.difficultyStage = Define.BattleDifficulty.VERY_HARD;
        if (bInvokeSettingCompelte)
            Singleton<BattleLobbySceneManager>.Instance.RequestStageReward();
    }

    /// <summary>
    /// Expects a GameObject passed as Object and turns on its BoxCollider2D.
    /// </summary>
    private void EnableTouches(Object target)
    {
        ((GameObject)target).GetComponent<BoxCollider2D>().enabled = true;
    }
}
