using UnityEngine;

//--CLASS--------------------------------------------------------
/// <summary>
/// フレンド依頼のダイアログ
/// </summary>
public class RequestFriendDlg : DialogBase
{
//--DATA---------------------------------------------------------

	/// <summary>
	/// レベルラベル
	/// </summary>
	[SerializeField]
	UILabel levelLabel_;
	
	/// <summary>
	/// ニックネームラベル
	/// </summary>
	[SerializeField]
	UILabel nicknameLabel_;
	
	/// <summary>
	/// 写真テクスチャ
	/// </summary>
	[SerializeField]
	UITexture photoTex_;
	
//--METHOD-------------------------------------------------------

	/// <summary>
	/// 情報の登録
	/// </summary>
	public void SetPlayerData( HelperInfo info, Texture photo )
	{
		// Level and nickname are shown as given; a null nickname gives an empty label.
		levelLabel_.text = "Lv." + info.level_;
		nicknameLabel_.text = string.Empty + info.nickname_;
		photoTex_.mainTexture = photo;
	}
}
