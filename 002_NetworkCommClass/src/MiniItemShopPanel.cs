/*
 * Small item shop panel. SetUserInfoMng fills four entries with the owned count, item index and
 * three-unit price for freeze, slow, meteo and invincible. Update then refreshes the coin label
 * every 0.1 s; until SetUserInfoMng is called, Update does nothing.
 */
using UnityEngine;

public class MiniItemShopPanel : DialogBase
{
	[SerializeField]
  private MiniItemShopItem[] item_;			// アイテム
	[SerializeField]
  private UILabel haveCoinLabel_;				// 所持ジュエル
  private UserInfoManager userInfoMng_;			// ユーザー情報管理
  private float timer_;							// ラベル更新用タイマー

  // Use this for initialization
  void Start ()
  {
    timer_ = Time.realtimeSinceStartup;

    for ( int index = 0; index < item_.Length; index++ )
    {
      // Each entry's panel is placed one depth above this dialog's panel so the entries draw on
      // top.
      item_[index].GetComponent<UIPanel>().depth = this.gameObject.GetComponent<UIPanel>().depth + 1;
    }
  }

  // Update is called once per frame
  void Update ()
  {
    if ( userInfoMng_ == null )
    {
      return;
    }

    // 所持ジュエルの表示
    if ( Time.realtimeSinceStartup - timer_ > 0.1f )
    {
      haveCoinLabel_.text = string.Empty + userInfoMng_.TotalCoin;
      timer_ = Time.realtimeSinceStartup;
    }
  }

  public void SetUserInfoMng( UserInfoManager userInfo )
  {
    userInfoMng_ = userInfo;

    // Expects at least four entries, in the fixed order used below.
    item_[0].SetHaveCount( userInfoMng_.GetItemCount( Define.SkillItemIndex.FREEZE ) );
    item_[1].SetHaveCount( userInfoMng_.GetItemCount( Define.SkillItemIndex.SLOW ) );
    item_[2].SetHaveCount( userInfoMng_.GetItemCount( Define.SkillItemIndex.METEO ) );
    item_[3].SetHaveCount( userInfoMng_.GetItemCount( Define.SkillItemIndex.INVINCIBLE ) );

    item_[0].SetItemIndex( (int)Define.SkillItemIndex.FREEZE );
    item_[1].SetItemIndex( (int)Define.SkillItemIndex.SLOW );
    item_[2].SetItemIndex( (int)Define.SkillItemIndex.METEO );
    item_[3].SetItemIndex( (int)Define.SkillItemIndex.INVINCIBLE );

    // Prices are tripled because each purchase buys three units, so a unit price of 50 shows as
    // 150.
    item_[0].SetPrice( SkillItemMaster.SkillInfoList[(int)(Define.SkillItemIndex.FREEZE)].price_ * 3);
    item_[1].SetPrice( SkillItemMaster.SkillInfoList[(int)(Define.SkillItemIndex.SLOW)].price_ * 3);
    item_[2].SetPrice( SkillItemMaster.SkillInfoList[(int)(Define.SkillItemIndex.METEO)].price_ * 3);
    item_[3].SetPrice( SkillItemMaster.SkillInfoList[(int)(Define.SkillItemIndex.INVINCIBLE)].price_ * 3);

  }
}
