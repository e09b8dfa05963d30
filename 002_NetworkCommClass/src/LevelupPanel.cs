using UnityEngine;

/// <summary>
/// Overlay for the level-up effect. A tap hides it and hands control back through the close
/// callback, which must be set before the first tap.
/// </summary>
public class LevelupPanel : MonoBehaviour {

    /// <summary>
    /// レベルアップ演出が終了するときに呼ばれるコールバック用のデリゲート
    /// </summary>
    public delegate void CloseCallback();

    /// <summary>
    /// レベルアップ演出終了時のコールバック
    /// </summary>
    private CloseCallback closeCallback_;

    /// <summary>
    /// 獲得印数ラベル
    /// </summary>
    [SerializeField]
    private UILabel sealCountLabel_;

    /// <summary>
    /// ユーザー画像
    /// </summary>
    [SerializeField]
    private UITexture profileTexture_;

    void Start()
    {
        //ユーザーのアイコンを変える
        profileTexture_.mainTexture = UnitPhoto.GetProfilePhoto( Singleton<UserInfoManager>.Instance.ProfileUnitId );
    }

    /// <summary>
    /// レベルアップ演出終了時のコールバック設定
    /// </summary>
    /// <param name="callback"></param>
    public void SetCloseCallback(CloseCallback callback)
    {
        closeCallback_ = callback;
    }

    /// <summary>
    /// 獲得印数の設定
    /// </summary>
    /// <param name="count">獲得印数</param>
    public void SetSealCount(int count)
    {
        sealCountLabel_.text = "x" + count;
    }

    /// <summary>
    /// レベルアップ演出終了に呼ばれる。
    /// </summary>
    public void OnTouch()
    {
        // Hidden before the callback, so a callback that opens the next dialog isn't covered by
        // this panel.
        gameObject.SetActive(false);
        closeCallback_();
    }
}
