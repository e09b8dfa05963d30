/*
 * Shows one gift row in the gift box list. SetData stores the gift's id, type, title and message
 * and fills the labels and the icon by gift type. It also shows the new mark and marks that mark
 * as seen, then keeps the callback. OnAccept later calls that callback with the stored id and
 * type, and GiftBoxPopupPanel uses this to receive the gift or open mail.
 */
using System;
using UnityEngine;

/*
 *  箱アイテム個別
 *  ユニットID保存してるので、
 *  情報取得してキャラメイク
 */
public class GiftBoxItem : MonoBehaviour
{
	/// <summary>
	/// The callback gets both id and type so that the owner can choose between opening mail and
	/// sending a receive request.
	/// </summary>
	public delegate void AcceptCallback(long giftId, string giftType);
	private AcceptCallback acceptCallback_;
	
    [SerializeField] UILabel titleLabel_;   // プレゼント題名
    [SerializeField] UILabel contentLabel_; // プレゼント内容
    [SerializeField] UILabel recvDayLabel_; // 受け取った日
    [SerializeField] UISprite contentSprite_;   // ゲーム内インベントリアイコン
    [SerializeField] UITexture contentTexture_; // ユニットアイコン
	[SerializeField] GameObject newMark_;   // ニューマーククラス
	[SerializeField] GameObject recvButtonOb_;  //  受け取るボタン
	[SerializeField] GameObject showMailButtonOb_;  // メールを見る

	long 	    giftId_;	// ギフトID
	string 	    giftType_;  // ギフトのアイテムタイプ
    string      giftTitle_; // ギフトタイトル
	string      gfitMessage_;   // ギフトメッセージ
	
	// Use this for initialization	
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	}

	public long     GiftId          { get { return giftId_; } }
	public string   GiftType        { get { return giftType_; } }
	public string   GiftTitle       { get { return giftTitle_; } }
    public string   GiftMessage     { get { return gfitMessage_; } }

	/// <summary>
	/// The meaning of typeId depends on type: it is a unit id for UNIT and a skill item index for
	/// ITEM. recvDate is a count of days ago. The UNIT and MAIL cases don't use count.
	/// </summary>
	public void SetData( long id, string title, string type, int typeId, int count, int recvDate, string message, AcceptCallback callback )
	{
		giftId_ = id;
		giftType_ = type;
		giftTitle_ = title;
		gfitMessage_ = message;
		titleLabel_.text = title;

		// For example, recvDate 3 shows "3日前", and 0 or any negative value shows "今日".
		if( recvDate > 0 )
			recvDayLabel_.text = string.Format( "{0}日前", recvDate );
		else 
			recvDayLabel_.text = "今日";
		
		// New marks are keyed by the gift id as a string. Because the mark is set to identified as
		// soon as it is shown, a later SetData call with the same id should find it no longer new.
		if( NewMarkManager.Instance.GetNewInfo( NewMarkManager.Kind.GIFT ).IsNewById( "" + id ) )
		{
			newMark_.SetActive(true);
			NewMarkManager.Instance.GetNewInfo( NewMarkManager.Kind.GIFT ).IdentifyData( "" + id ); // 見たニューマークは確認済みにする
		}
		else
			newMark_.SetActive( false );
		
        // The type is matched after ToUpper, so case doesn't matter. A type not listed here leaves
        // the sprite and the content label as the prefab set them.
        switch( type.ToUpper() )
        {
        // Unit gifts hide the sprite and show the unit's rounded profile texture instead.
        case "UNIT": // ユニット
            contentSprite_.gameObject.SetActive( false );
            contentTexture_.mainTexture = CustomTextureCacheManager.Instance.GetUnitProfileTextureRoundCorner( typeId );
            contentLabel_.text = UnitInfoManager.Instance.GetUnitInfo( typeId ).name;
            break;
        case "COIN": // コイン
			contentLabel_.text = "" + count + "コイン";
            contentSprite_.spriteName = "11_coin";
            contentSprite_.MakePixelPerfect();
            break;
        case "ITEM": // スキルアイテム
            // An index outside these five leaves spriteName unchanged. The label still reads
            // SkillInfoList at typeId.
            switch((Define.SkillItemIndex)typeId)
            {
            case Define.SkillItemIndex.FREEZE:   // 凍結
                contentSprite_.spriteName = "battle_item_3";
                break;
            case Define.SkillItemIndex.INVINCIBLE: // 無敵
                contentSprite_.spriteName = "battle_item_5";
                break;
            case Define.SkillItemIndex.METEO: // 流星
                contentSprite_.spriteName = "battle_item_2";
                break;
            case Define.SkillItemIndex.SLOW: // 減速
                contentSprite_.spriteName = "battle_item_1";
                break;
            case Define.SkillItemIndex.TORNADO: // 竜巻
                contentSprite_.spriteName = "battle_item_4";
                break;
            }
			contentLabel_.text = "" + SkillItemMaster.SkillInfoList[typeId].name_ + " x " + count;
            break;
        case "HEART": // クレヨン
            contentLabel_.text = String.Format( "クレヨン{0}本", count );
            contentSprite_.spriteName = "cryon_red";
            contentSprite_.MakePixelPerfect();
            break;
        case "SEAL": // ダイヤ（アンドロイドシール)
			contentLabel_.text = "ダイヤ x " + count;
            contentSprite_.spriteName = "dia_android";
            break;
        case "MAIL": // メール
            // Mail rows replace the receive button with a show-mail button.
            recvButtonOb_.SetActive( false );
            showMailButtonOb_.SetActive( true );
			contentLabel_.text = "メール";
            contentSprite_.spriteName = "present_msg"; 
            contentSprite_.MakePixelPerfect();
            break;
        case "CLEAR_TICKET": // クリアパス
			contentLabel_.text = String.Format( "クリアパス{0}枚", count );
            contentSprite_.spriteName = "clear_pass_icon";
            contentSprite_.MakePixelPerfect();
            break;
        }
		// The callback is stored last. Until SetData runs, OnAccept does nothing because the
		// callback is null.
		acceptCallback_ = callback;
	}

	public void OnAccept()
	{
		if( acceptCallback_ != null )
			acceptCallback_( giftId_, giftType_ );
	}
}
