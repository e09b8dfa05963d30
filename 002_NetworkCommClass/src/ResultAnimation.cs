using UnityEngine;

/// <summary>
/// Result panel. Every outcome is reported to the callback passed to ShowPanel, and a null callback
/// is skipped.
/// </summary>
public class ResultAnimation : MonoBehaviour
{
    public enum Event
    {
        COMPLETE_WIN_ANIMATION,
        CONTINUE_GAME,
        GIVEUP_GAME,
        END_ANIMATION = COMPLETE_WIN_ANIMATION,
    }

    public delegate void callbackFunc(Event resultEvent);
    callbackFunc eventCallback_;

    [SerializeField]
    GameObject winSet_;

    [SerializeField]
    GameObject loseSet_;

    //이어서 할 수 없는 상황에서 보이는 refreshSet이 이름은 refresh지만 raid패배로 보여줘야함
    [SerializeField]
    GameObject raidLoseSet_; 

    [SerializeField]
    UILabel sealCountLabel_;

    public void ShowPanel(bool bWin, callbackFunc callback)
    {
        eventCallback_ = callback;
        gameObject.SetActive(true);
        // Shows the continue cost in seals as "x" followed by the count, set each time the panel
        // opens.
        sealCountLabel_.text = "x" + ScCommValuse.stageContinueSeal_;

        if (bWin)
        {
            winSet_.SetActive(true);
            loseSet_.SetActive(false);
            raidLoseSet_.SetActive(false);

            // The win event is sent 2 seconds later so the win animation can play first.
            Invoke("CompleteWinAnimation", 2.0f);
        }
        else
        {   
            //레이드 모드에서는 이어하기, 포기하기가 아닌 패배 버튼만 노출
            if (Singleton<GlobalSceneDataManager>.Instance.currentBattleType == Define.BattleType.STAGE)
            {   //이어서 할 수 있는 경우
                // When the continue count is at least 1, the stage loss is shown with the raid
                // lose set, time is restored and the game is given up automatically. Only a count
                // of 0 shows the continue and give-up choice.
                if (Singleton<GameManager>.Instance.GetContinueCount() >= 1)
                {
                    winSet_.SetActive(false);
                    loseSet_.SetActive(false);
                    raidLoseSet_.SetActive(true);

                    //패배후 정지된 시간을 원래대로 돌려줌
                    TimeScaleController.RestoreTimeScale("battle lose");
                    Invoke("CompleteRaidLoseAnimation", 2.0f);
                }
                //이어서 할 수 없는 스테이지 모드
                else
                {
                    winSet_.SetActive(false);
                    raidLoseSet_.SetActive(false);
                    loseSet_.SetActive(true);
                }
            }
            //레이드모드 - 이어하기,포기하기 가 아닌 배틀 패배로 인한 창 띄어줌.
            else
            {
                winSet_.SetActive(false);
                loseSet_.SetActive(false);
                raidLoseSet_.SetActive(true);
                Invoke("CompleteRaidLoseAnimation", 2.0f);
            }
        }
    }

    public void OnContinueYes()
    {
        if (eventCallback_ != null)
        {
            eventCallback_(Event.CONTINUE_GAME);
        }
    }

    public void OnContinueNo()
    {
        if (eventCallback_ != null)
        {
            eventCallback_(Event.GIVEUP_GAME);
        }
    }

    //이긴 애니메이션 끝나서 보상 받으러 가는 읽어주어야 함.
    public void CompleteWinAnimation()
    {
        if (eventCallback_ != null)
        {
            eventCallback_(Event.COMPLETE_WIN_ANIMATION);
        }
    }

    //이어하기 눌렀을대 불리는 CompleteXXX 마냥 이기든, 지든 포기한거나 다름없이 결과창 이벤트 불러줌.
    //-> Result에서 LoseProcessAfter가 불림
    public void CompleteRaidLoseAnimation()
    {
        Debug.Log("CompleteRaidLoseAnimation");
        if (eventCallback_ != null)
        {
            // The raid lose path always reports GIVEUP_GAME.
            eventCallback_(Event.GIVEUP_GAME);
        }
    }
}
