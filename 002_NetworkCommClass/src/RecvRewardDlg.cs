/*
 * Dialog that shows one received reward with its icon or unit picture and a message. The reward
 * carries totals after the grant, so each count shown is that total minus the current value in the
 * user info singleton. It must therefore run before the user info is updated with the same reward;
 * otherwise the count shows 0.
 */
using UnityEngine;

//--CLASS-------------------------------
/// <summary>
/// 報告書を受け取るダイアログ
/// </summary>
public class RecvRewardDlg : DialogBase
{
//--DATA----------------------------------------------

	/// <summary>
	/// 通常画像
	/// </summary>
	[SerializeField]
	private UISprite contentSprite_;
	
	/// <summary>
	/// 外部テクスチャ
	/// </summary>
	[SerializeField]
	private UITexture contentTexture_;
	
	
//--METHOD-----------------------------------------------

	/// <summary>
	/// 報酬情報の登録
	/// </summary>
	public void SetRewardData( NetworkCommClass.Reward reward )
	{
		//文字列の格納
		string str = string.Empty;

		// The type is compared in upper case, so seal and SEAL both match. An unknown type leaves
		// the message empty.
		switch(reward.reward_type.ToUpper()){
		case "SEAL":
			//確定した通貨数
			contentSprite_.gameObject.SetActive(true);
			contentSprite_.MakePixelPerfect();
			// Paid and free diamonds are each diffed and then summed. Totals of 15 and 8 against
			// current values of 10 and 5 show 8.
			int getSeal = reward.android_seal - Singleton<UserInfoManager>.Instance.Seal;
			int getFreeSeal = reward.android_seal_free - Singleton<UserInfoManager>.Instance.FreeSeal;
			contentSprite_.spriteName = "dia_android";
			str = string.Format( "ダイヤ {0}個を獲得したゾ", getSeal + getFreeSeal);
			
			break;
		case "COIN":
			contentSprite_.gameObject.SetActive(true);
			contentSprite_.spriteName = "coin";
			contentSprite_.MakePixelPerfect();
			//確定数通貨
			int getCoin = reward.coin_free - Singleton<UserInfoManager>.Instance.FreeCoin;
			str = string.Format( "{0} コインを獲得したゾ", getCoin);
			
			break;
		case "HEART":
			contentSprite_.gameObject.SetActive(true);
			contentSprite_.spriteName = "cryon_red";
			contentSprite_.MakePixelPerfect();
			int getHeart = reward.heart - Singleton<UserInfoManager>.Instance.Heart;
			str = string.Format( "クレヨンを{0}個獲得したゾ" , getHeart);
			
			break;
		case "UNIT":
			contentTexture_.gameObject.SetActive( true );
			
			Texture2D tex = (Texture2D)UnitPhoto.GetUnitBodyPhoto( reward.unit_id );
			contentTexture_.mainTexture = tex;
			
			contentTexture_.MakePixelPerfect();
			// After pixel-perfect sizing the picture shrinks to 80%, so 500 by 400 becomes 400 by
			// 320.
			contentTexture_.width = (int)(contentTexture_.width * 0.80f);
			contentTexture_.height = (int)(contentTexture_.height * 0.80f);

			str = string.Format( "{0}(Lv.{1})がお仲間になったゾ！", Singleton<UnitInfoManager>.Instance.GetUnitInfo( reward.unit_id ).name , reward.level );
			break;
			
		case "ITEM":
			contentSprite_.gameObject.SetActive(true);
			
			// An item id outside these five cases keeps whatever sprite name was set before.
			switch( (Define.SkillItemIndex)reward.item_id ) {
			case Define.SkillItemIndex.FREEZE:
				contentSprite_.spriteName = "battle_item_3";
				break;
			case Define.SkillItemIndex.INVINCIBLE:
				contentSprite_.spriteName = "battle_item_5";
				break;
			case Define.SkillItemIndex.METEO:
				contentSprite_.spriteName = "battle_item_2";
				break;
			case Define.SkillItemIndex.SLOW:
				contentSprite_.spriteName = "battle_item_1";
				break;
			case Define.SkillItemIndex.TORNADO:
				contentSprite_.spriteName = "battle_item_4";
				break;
			}
			contentSprite_.MakePixelPerfect();
			
			// count is the item's new total, diffed against the stored count for the same item.
			int getItem = reward.count - Singleton<UserInfoManager>.Instance.GetItemCount((Define.SkillItemIndex)reward.item_id);
			
			str = string.Format( "{0}を{1}個獲得したゾ", SkillItemMaster.SkillInfoList[reward.item_id].name_,getItem);
			
			break;

		case "CLEAR_TICKET":
			contentSprite_.gameObject.SetActive(true);
			contentSprite_.spriteName = "clear_pass_icon";
			contentSprite_.MakePixelPerfect();

			int getClearTicket = reward.clear_ticket - Singleton<UserInfoManager>.Instance.ClearTicket;
			str = string.Format("クリアパスを{0}枚ゲットしたゾ！", getClearTicket);
			break;

		}
		
		commentLabel_.text = str;
		
	}
}
