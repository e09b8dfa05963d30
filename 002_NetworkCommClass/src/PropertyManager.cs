/*
 * Builds and refreshes a row of resource displays (coin, seal, heart, raid heart, clear ticket) on
 * the current scene's UI, and keeps the manager alive across scene loads. On each scene load it
 * clears the previous displays, reads the PropertySetting on the object tagged Property, turns its
 * booleans into Display bit flags and passes them to ShowSetting. ShowSetting instantiates the
 * chosen prefabs under that object's Anchors child. Update then polls UserInfoManager about ten
 * times a second and pushes its values into whichever displays exist, while clicks on coin, seal
 * and heart open the shop dialog on a matching tab.
 */
using UnityEngine;

public class PropertyManager : Singleton<PropertyManager> 
{
	/// <summary>
	/// One bit per display, so any set can be combined with | and tested with &amp;; NONE (0) shows
	/// nothing.
	/// </summary>
	public enum Display
	{
		NONE				= 0,
		COIN				= 1 << 0,
		SEAL				= 1 << 1,
		HEART				= 1 << 2,
		RAID_HEART			= 1 << 3,
		CLEAR_TICKET		= 1 << 4,
	};

	/// <summary>
	/// Gap added after each display when ShowSetting lays the row out, in the anchor's local units.
	/// </summary>
	[SerializeField]
	private int xClearance_;

	// インスタンス
	[SerializeField]
	private GameObject coinDisplayOb_;
	[SerializeField]
	private GameObject sealDisplayOb_;
	[SerializeField]
	private GameObject heartDisplayOb_;
	[SerializeField]
	private GameObject raidHeartDisplayOb_;
	[SerializeField]
	private GameObject clearTicketDisplayOb_;
	
	/// <summary>
	/// Components of the displays ShowSetting created; null means that display was not built, and
	/// Update and the coin methods check for null before use.
	/// </summary>
	private CoinDisplay  coinDisplay_ = null;
	private SealDisplay  sealDisplay_ = null;
	private HeartDisplay heartDisplay_ = null;
	private HeartDisplay raidHeartDisplay_ = null;
	private ClearTicketDisplay clearTicketDisplay_ = null;

	// 表示フラグ
	private Display nowDisplayFlag_ = Display.NONE;

	// 表示更新
	private float timer_ = 0.0f;
	
	void Start()
	{
	}

	void Update()
	{
		// ユーザー情報の管理にて処理をおこなう
		if( Singleton<UserInfoManager>.Instance == null ) return;

		// Throttles the refresh to about ten times a second; timer_ starts at 0, so the first
		// refresh happens once Time.time passes 0.1.
		if( Time.time - timer_ > 0.1f )
		{
			if( coinDisplay_ != null )		coinDisplay_.SetValue( Singleton<UserInfoManager>.Instance.TotalCoin );
			if( sealDisplay_ != null )		sealDisplay_.SetSeal( Singleton<UserInfoManager>.Instance.TotalSeal );
			if( heartDisplay_ != null )		heartDisplay_.SetHeart( Singleton<UserInfoManager>.Instance.Heart, Singleton<UserInfoManager>.Instance.LeftHeartChargeSec );
			if( raidHeartDisplay_ != null )	raidHeartDisplay_.SetHeart( Singleton<UserInfoManager>.Instance.RaidHeart, Singleton<UserInfoManager>.Instance.LeftRaidHeartChargeSec );
			if( clearTicketDisplay_ != null ) clearTicketDisplay_.SetClearTicket(Singleton<UserInfoManager>.Instance.ClearTicket);

			// Stores the time of this refresh rather than adding 0.1, so a long frame does not
			// cause catch-up refreshes.
			timer_ = Time.time;
		}
	}

	/// <summary>
	/// シーンが読み込まれたかを検知
	/// </summary>
	void OnLevelWasLoaded( int level )
	{
		// Runs first so displays from the previous scene are removed even when the new scene has
		// no Property object or PropertySetting, in which case nothing is shown.
		ClearDisplay();

		// シーンに初期化情報があるかどうか
		GameObject propertyOb = GameObject.FindGameObjectWithTag( "Property" );
		if( propertyOb == null ) return;

		// スクリプトがあるかどうか
		PropertySetting prop = propertyOb.GetComponent<PropertySetting>();
		if( prop == null ) return;

		// ビットフラグを立てる
		Display displayFlag = Display.NONE;
		// Example: coin and heart ticked gives COIN|HEART = 1|4 = 5.
		if( prop.coinDisplay_ )				displayFlag |= Display.COIN;
		if( prop.sealDisplay_ )				displayFlag |= Display.SEAL;
		if( prop.heartDisplay_ )			displayFlag |= Display.HEART;
		if( prop.raidHeartDisplay_ )		displayFlag |= Display.RAID_HEART;
		if( prop.clearTicketDisplay_ )		displayFlag |= Display.CLEAR_TICKET;

		// 表示
		ShowSetting( displayFlag );
	}

	/// <summary>
	/// 起動した際、DontDestroyの設定をする
	/// </summary>
	protected override void OnAwake()
	{
		// Keeps the manager and its serialized prefab references across scene changes, which
		// OnLevelWasLoaded relies on to rebuild the row in each new scene.
		DontDestroyOnLoad( gameObject );
	}

	/// <summary>
	/// 表示する設定を追加
	/// </summary>
	public void ShowSetting( Display displayFlag )
	{
		// 表示フラグの設定
		nowDisplayFlag_ = displayFlag;
		
		// 現在の位置
		int nowPos = 0;

		// 親情報
		GameObject canvasOb = GameObject.FindGameObjectWithTag( "Property" );
		// The flags are stored before this lookup, so ChangeHeart can still work from them even
		// when the panel is missing and nothing is built.
		if( canvasOb == null )
		{
			CLog.Log( "Not Found Property Panel", CLog.LEVEL.WARNING );
			return;
		}

		// アンカー用親オブジェクトの取得
		Transform anchor = canvasOb.transform.FindChild( "Anchors" );




		// 以下、中身を入れていく
		int beforeSize = 0;
		// Displays are placed right to left in this fixed order: clear ticket, seal, coin, heart,
		// raid heart; an unset flag skips its block and the next display takes its place.
		if( (displayFlag & Display.CLEAR_TICKET) == Display.CLEAR_TICKET )
		{
			// Each call makes a new copy of the prefab, so callers run ClearDisplay first, as
			// OnLevelWasLoaded and ChangeHeart do, or older copies stay on screen.
			GameObject display = Instantiate( clearTicketDisplayOb_ ) as GameObject;
			if( display != null )
			{
				// 横幅を取得し、ポジションを調整
				int width = (int)(display.GetComponent<UIWidget>().width * 0.5f);
				// nowPos moves by half the previous width plus half this width, with xClearance_
				// added at the end of the previous block, so neighbours never overlap. Example
				// with xClearance_ 10 and widths 100 then 80: the first centre is at 50 (x -50)
				// and nowPos becomes 60; the second is at 60+40+50 = 150 (x -150), leaving a gap
				// of 10 between edges.
				nowPos += width + beforeSize;

				// 前回のオブジェクトから現在に移行
				beforeSize = width;

				// 親を設定
				display.transform.parent      = anchor;

				// スケールの修正
				display.transform.localScale    = new Vector3( 1.0f, 1.0f, 1.0f );

				// ポジションを調整
				display.transform.localPosition = new Vector3( -nowPos, 0, 1 );

				// インスタンスを取得
				clearTicketDisplay_ = display.GetComponent<ClearTicketDisplay>();
				clearTicketDisplay_.OnClickAction_ += OnClearTicketDisplayClick;

				// 性クリアランスを加算
				nowPos += xClearance_;
			}
		}
		
		// Same steps as the clear ticket block; beforeSize and nowPos carry over, so this display
		// sits to the left of whatever was placed before it.
		if( (displayFlag & Display.SEAL) == Display.SEAL )
		{
			GameObject display = Instantiate( sealDisplayOb_ ) as GameObject;
			if( display != null )
			{
				// 横幅を取得し、ポジションを調整
				int width = (int)(display.GetComponent<UIWidget>().width * 0.5f);
				nowPos += width + beforeSize;

				// 前回のオブジェクトから現在に移行
				beforeSize = width;

				// 親を設定
				display.transform.parent      = anchor;

				// スケールの修正
				display.transform.localScale    = new Vector3( 1.0f, 1.0f, 1.0f );

				// ポジションを調整
				display.transform.localPosition = new Vector3( -nowPos, 0, 1 );

				// インスタンスを取得
				sealDisplay_ = display.GetComponent<SealDisplay>();
				sealDisplay_.OnClickAction_ += OnSealDisplayClick;

				// 性クリアランスを加算
				nowPos += xClearance_;
			}
		}

		if( (displayFlag & Display.COIN) == Display.COIN )
		{
			GameObject display = Instantiate( coinDisplayOb_ ) as GameObject;
			if( display != null )
			{
				// 横幅を取得し、ポジションを調整
				int width = (int)(display.GetComponent<UIWidget>().width * 0.5f);
				nowPos += width + beforeSize;

				// 前回のオブジェクトから現在に移行
				beforeSize = width;

				// 親を設定
				display.transform.parent      = anchor;

				// スケールの修正
				display.transform.localScale    = new Vector3( 1.0f, 1.0f, 1.0f );

				// ポジションを調整
				display.transform.localPosition = new Vector3( -nowPos, 0, 1 );

				// インスタンスを取得
				coinDisplay_ = display.GetComponent<CoinDisplay>();
				coinDisplay_.OnClickAction_ += OnCoinDisplayClick;

				// 性クリアランスを加算
				nowPos += xClearance_;
			}
		}

		if( (displayFlag & Display.HEART) == Display.HEART )
		{
			GameObject display = Instantiate( heartDisplayOb_ ) as GameObject;
			if( display != null )
			{
				// 横幅を取得し、ポジションを調整
				int width = (int)(display.GetComponent<UIWidget>().width * 0.5f);
				nowPos += width + beforeSize;

				// 前回のオブジェクトから現在に移行
				beforeSize = width;

				// 親を設定
				display.transform.parent      = anchor;

				// スケールの修正
				display.transform.localScale    = new Vector3( 1.0f, 1.0f, 1.0f );

				// ポジションを調整
				display.transform.localPosition = new Vector3( -nowPos, 0, 1 );

				// インスタンスを取得
				heartDisplay_ = display.GetComponent<HeartDisplay>();
				heartDisplay_.OnClickAction_ += OnHeartDisplayClick;

				// 性クリアランスを加算
				nowPos += xClearance_;
			}
		}
		
		// Normal and raid heart can both be set and will then sit side by side; ChangeHeart is
		// what swaps one for the other.
		if( (displayFlag & Display.RAID_HEART) == Display.RAID_HEART )
		{
			GameObject display = Instantiate( raidHeartDisplayOb_ ) as GameObject;
			if( display != null )
			{
				// 横幅を取得し、ポジションを調整
				int width = (int)(display.GetComponent<UIWidget>().width * 0.5f);
				nowPos += width + beforeSize;

				// 前回のオブジェクトから現在に移行
				beforeSize = width;

				// 親を設定
				display.transform.parent      = anchor;

				// スケールの修正
				display.transform.localScale    = new Vector3( 1.0f, 1.0f, 1.0f );

				// ポジションを調整
				display.transform.localPosition = new Vector3( -nowPos, 0, 1 );

				// インスタンスを取得
				raidHeartDisplay_ = display.GetComponent<HeartDisplay>();
				raidHeartDisplay_.OnClickAction_ += OnRaidHeartDisplayClick;

				// 性クリアランスを加算
				nowPos += xClearance_;
			}
		}
	}

	public void ClearDisplay()
	{
		if( heartDisplay_ != null )
		{
			GameObject.DestroyObject( heartDisplay_.gameObject );
		}

		if( raidHeartDisplay_ != null )
		{
			GameObject.DestroyObject( raidHeartDisplay_.gameObject );
		}

		if( coinDisplay_ != null )
		{
			GameObject.DestroyObject( coinDisplay_.gameObject );
		}

		if( sealDisplay_ != null )
		{
			GameObject.DestroyObject( sealDisplay_.gameObject );
		}

		if( clearTicketDisplay_ != null )
		{
			GameObject.DestroyObject( clearTicketDisplay_.gameObject );
		}
	}

	/// <summary>
	/// ストア表示する額を指定
	/// </summary>
	public void CoinSubtraction( int value )
	{
		// Without a coin display the amount is dropped, and GetCoinSubtraction then returns 0.
		if( coinDisplay_ != null )
		{
			coinDisplay_.SetSubtraction( value );
		}
	}

	public int GetCoinSubtraction()
	{
		if( coinDisplay_ != null )
		{
			return coinDisplay_.GetSubtraction();
		}

		return 0;
	}

	/// <summary>
	/// ハート表示を変更
	/// 通常↔救援
	/// </summary>
	public void ChangeHeart( Display heartDisplay )
	{
		// 通常ボタンの場合
		if( heartDisplay == Display.HEART && (nowDisplayFlag_ & Display.RAID_HEART) == Display.RAID_HEART )
		{
			// 救援ボタンをTrueの中から除去
			nowDisplayFlag_ ^= Display.RAID_HEART;

			// そのあと、足す
			nowDisplayFlag_ |= Display.HEART;
		}
		else if( heartDisplay == Display.RAID_HEART && (nowDisplayFlag_ & Display.HEART) == Display.HEART ) 
		{
			// 救援ボタンをTrueの中から除去
			nowDisplayFlag_ ^= Display.HEART;

			// そのあと、足す
			nowDisplayFlag_ |= Display.RAID_HEART;
		}

		// Example: flags COIN|RAID_HEART = 9 with HEART requested gives 9 ^ 8 = 1, then 1 | 4 = 5.
		// XOR runs only after the bit is checked as set, so it always clears it. When neither
		// branch matches, the flags stay as they were, but the row is still torn down and rebuilt.
		ClearDisplay();
		ShowSetting( nowDisplayFlag_ );
	}

	/// <summary>
	/// オブジェクトをクリックした時のイベント
	/// </summary>
	void OnCoinDisplayClick()
	{
		// Reuses a shop dialog already open under the name ShopDlg, otherwise adds one with a
		// black mask, then switches to the coin tab; the seal and heart handlers differ only in
		// the tab.
		ShopDlg shop = Singleton<DialogManager>.Instance.GetDialog<ShopDlg>( "ShopDlg" );
		if( shop == null )
		{
			shop = Singleton<DialogManager>.Instance.AddDialog<ShopDlg>( "ShopDlg",null, null, Dialog.Option.BLACK_MASK );
		}

		shop.OpenTab( ShopDlg.Tab.COIN );
	}

	void OnSealDisplayClick()
	{
		ShopDlg shop = Singleton<DialogManager>.Instance.GetDialog<ShopDlg>( "ShopDlg" );
		if( shop == null )
		{
			shop = Singleton<DialogManager>.Instance.AddDialog<ShopDlg>( "ShopDlg",null, null, Dialog.Option.BLACK_MASK );
		}

		shop.OpenTab( ShopDlg.Tab.SEAL );
	}

	void OnClearTicketDisplayClick()
	{
	}

	void OnHeartDisplayClick()
	{
		ShopDlg shop = Singleton<DialogManager>.Instance.GetDialog<ShopDlg>( "ShopDlg" );
		if( shop == null )
		{
			shop = Singleton<DialogManager>.Instance.AddDialog<ShopDlg>( "ShopDlg",null, null, Dialog.Option.BLACK_MASK );
		}

		shop.OpenTab( ShopDlg.Tab.HEART );
	}

	void OnRaidHeartDisplayClick()
	{
	}
}
