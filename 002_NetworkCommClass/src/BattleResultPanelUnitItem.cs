/*
 * Shows one unit from the battle result as an icon with its level and exp bar. InitData starts the
 * bar at the unit's stored inventory exp and animates it to the exp from the result, and each
 * level crossed during the animation updates the label and replays the level-up sprite animation.
 */
using UnityEngine;

public class BattleResultPanelUnitItem : MonoBehaviour {

    //ユニットテクスチャ読み込んで、アニメーション内で表示
    //アニメーション中の優先順位の問題で毎回ロードしています
    public CharacterIconHelper iconHelper_;

    //レベルアップ表示
    public ExperienceProgressBar expBar_;
    public UILabel lvLabel;
    public GameObject lvUpEffectSprite;

    public UISpriteAnimation lvUpEffectSpriteAnimation;

//ユニットのIDは一致していないと呼び出しに行けないので注意
    public void InitData(long uid,int exp,int level)
    {
        //最初は今のユニットの状況だけ入れて。
        //indexでは列になってしまうのでuidで贈る

        //経験値バーの更新用
        expBar_.SetTable(Singleton<UnitInfoManager>.Instance.GetUnitExpTable());
        // Reads the inventory exp before BattleResultMainPanel writes the new values, so this is
        // the pre-battle amount. For example, stored 40 and result 90 animates +50.
        expBar_.SetExp(Singleton<UserInfoManager>.Instance.GetMyInventoryUnit(uid).Exp);
        // No completion callback is passed. Only level crossings are reported back, through
        // OnLevelUpCallback.
        expBar_.AddExpWithAnimation((exp - Singleton<UserInfoManager>.Instance.GetMyInventoryUnit(uid).Exp), OnLevelUpCallback, null);

        //Lvはアニメーションに使うので変動はない？
        lvLabel.text = string.Format("Lv.{0}", expBar_.GetLevel());

        // キャラアイコンの画像いれる
        iconHelper_.SetBodyTexture(Singleton<UserInfoManager>.Instance.GetMyInventoryUnit(uid).UnitId);
       
        //レベルアップエフェクトは消しておく
        lvUpEffectSprite.SetActive(false);
    }

    //重くなったのでこちらでアニメーション演出を
    private void OnLevelUpCallback(int level)
    {
        // Uses the level passed in by the bar rather than reading it from the inventory.
        lvLabel.text = string.Format("Lv.{0}", level);
        lvUpEffectSprite.SetActive(true);
       lvUpEffectSpriteAnimation.gameObject.SetActive(true);
        // Rewinds the sprite animation so it plays from the first frame again on every level-up.
        lvUpEffectSpriteAnimation.ResetToBeginning();
    }
}
