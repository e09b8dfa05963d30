/*
 * A lobby button that starts a battle through BattleLobbySceneManager.StartGame. Start freezes
 * both animators and, for event battles, swaps in the event textures. A click latches bGameStart
 * only when IsStageGameAble is true, which blocks later clicks. The public StartAnimation lowers
 * the helper panel's depth and plays both animators' "default" state.
 */
using UnityEngine;

public class BattleStartButton : MonoBehaviour { 

    public Animator targetAni;
    public Animator targetAni2;
    bool bGameStart = false;

    public UIPanel helperScrollPanel;

    public Texture[] eventTexture;

    public UITexture[] buttonUiTexture;

    void Start( )
    {
        if ( targetAni != null )
        {
            // Speed zero plus disabling keeps the animator still until StartAnimation turns it
            // back on.
            targetAni.speed = 0;
            targetAni.enabled = false;
        }

        if ( targetAni2 != null )
        {
            targetAni2.speed = 0;
            targetAni2.enabled = false;
        }

        // 시공간의 틈 일 경우 버튼의 텍스쳐 변경 ( 0 : mainButton 1 : shadow )
        if ( Singleton<GlobalSceneDataManager>.Instance.currentBattleType == Define.BattleType.EVENT )
        {
            // The length check keeps indexes 0 and 1 within buttonUiTexture.
            if ( buttonUiTexture != null && buttonUiTexture.Length > 1 )
            {
                buttonUiTexture[ 0 ].mainTexture = eventTexture[ 0 ];
                buttonUiTexture[ 1 ].mainTexture = eventTexture[ 1 ];
            }
        }
    }// end of function Start

    void OnClick( )
    {
        if ( bGameStart )
            return;

        // StartGame still runs here, but the flag stays false, so the button can be clicked again.
        if ( !Singleton< BattleLobbySceneManager >.Instance.IsStageGameAble( ) )
        {
            Singleton< BattleLobbySceneManager >.Instance.StartGame( );

            return;
        }

        // 스테이지 게임을 시작 할 수 있을 때
        bGameStart = true;

        Singleton< BattleLobbySceneManager >.Instance.StartGame( );

    }// end of function OnClick

    public void StartAnimation( )
    {
        // A lower depth draws the helper panel behind other panels.
        helperScrollPanel.depth = -1;

        if ( targetAni != null )
        {
            targetAni.enabled = true;
            targetAni.speed = 1f;
            targetAni.Play( "default" );
        }

        if ( targetAni2 != null )
        {
            targetAni2.speed = 1f;
            targetAni2.enabled = true;
            targetAni2.Play( "default" );
        }
    }// end of function StartAnimation
    
}// end of class BattleStartButton
