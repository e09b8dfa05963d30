/// <summary>
/// Holds one friend's data as public fields, including the remaining seconds for help and PvP.
/// </summary>
public class FriendInfo
{
    public string friendId_;
    public string facebookId_;
    public string nickname_;
    public int stageId_;
    public int level_;
    public int profileUnitId_;
    public int helpRemainSec_;
    public int pvpRemainSec_;
    public Define.PlayerType playerType_;
}
