/*
 * A single row in the friend invitation list. InitItem shows the inviter's name, level and photo,
 * passes them to the team info collider and clears the row's new mark if one is registered. Accept
 * and reject both send an answer to the server. On success, an accepted friend is added to the
 * friend list and dropped from the helper list; then the row destroys itself and asks the parent
 * panel to refresh.
 */
using UnityEngine;
using System.Collections.Generic;
/// <summary>
/// 공통으로 사용하는 ScrollItem 컴포넌트.
/// </summary>
public class RequestFriendScrollItem : MonoBehaviour
{
    public UILabel nameLabel_;
    public UILabel lvLabel_;
    
    public UITexture profileTexture_;

    private string playerId_;
    private FriendInfo friendInfo_;
    public FriendTeamInfoCollider friendTeamCollider;

    private FriendInviteMessagePanel parentPanel_;

    /// <summary>
    /// Holds the last answer sent, so the response handler knows whether to add the friend.
    /// </summary>
    private bool bAnswer_;
    public void InitItem(FriendInviteMessagePanel parent, FriendInfo info, Texture texture)
    {
        parentPanel_ = parent;
        
        playerId_ = info.friendId_;
        profileTexture_.mainTexture = texture;
        nameLabel_.text = info.nickname_;
        lvLabel_.text = "Lv." + info.level_;
        friendInfo_ = info;

        
        friendTeamCollider.SetData(friendInfo_.friendId_, info.nickname_, info.level_);

        // New marks for invitations are keyed as Invite followed by the player id.
        if( Singleton<NewMarkManager>.Instance.GetNewInfo(NewMarkManager.Kind.FRIEND).IsContainId( "Invite" + playerId_))
        {
            Singleton<NewMarkManager>.Instance.GetNewInfo(NewMarkManager.Kind.FRIEND).IdentifyData( "Invite" + playerId_);
        }

        
    }

    public string GetPlayerId()
    {
        return playerId_;
    }

    public FriendInfo GetFirendInfo()
    {
        return friendInfo_;
    }

    void OnClick()
    {
        
    }
    public void SendAccept()
    {
        bAnswer_ = true;
        RequestAnswer(bAnswer_, GetPlayerId());
    }

    public void SendReject()
    {
        bAnswer_ = false;
        RequestAnswer(bAnswer_, GetPlayerId());
    }

    private void RequestAnswer(bool bAccept, string friendId)
    {
        APIFriendAnswerReq req = new APIFriendAnswerReq();

        req.friend_id = friendId;
        // The server receives 1 for accept and 0 for reject.
        if (bAccept)
            req.answer = 1;
        else
            req.answer = 0;

        NetworkProcesser.SendProcess("friend_answer/", req, ResponsFriendAnswer);
    }

    private void ResponsFriendAnswer(WWW respons)
    {
        APIFriendAnswerRes response = NetworkProcesser.RecvProcess<APIFriendAnswerRes>(respons);

        if (response.result == 0)
        {
            if (bAnswer_)
            {
                Singleton<UserInfoManager>.Instance.GetFriendList().Add(friendInfo_);
                for (int i = 0; i < Singleton<UserInfoManager>.Instance.GetHelperList().Count; i++)
                {
                    if (Singleton<UserInfoManager>.Instance.GetHelperList()[i].helperId_ == GetPlayerId())
                    {
                        Singleton<UserInfoManager>.Instance.GetHelperList().Remove(Singleton<UserInfoManager>.Instance.GetHelperList()[i]);
                    }
                  

                }
               
            }

            // Destroy is deferred to the end of the frame, so this method keeps running and the
            // parent refresh happens in the same call.
            Destroy(gameObject);
            parentPanel_.UpdateMessageScrollView();
        }
    }
}
