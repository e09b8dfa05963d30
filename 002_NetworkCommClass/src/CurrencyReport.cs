using UnityEngine;

/// <summary>
/// オプション画面　通貨レポートクラス
/// </summary>
public class CurrencyReport : MonoBehaviour 
{
//--DATA--------------------------------------------------------------------

	/// <summary>
	/// シールラベル
	/// </summary>
	[SerializeField]
	private UILabel sealLabel_;

	/// <summary>
	/// 無料シールラベル
	/// </summary>
	[SerializeField]
	private UILabel freeSealLabel_;

	/// <summary>
	/// コインラベル
	/// </summary>
	[SerializeField]
	private UILabel coinLabel_;

	/// <summary>
	/// 無料コインラベル
	/// </summary>
	[SerializeField]
	private UILabel freeCoinLabel_;
	
//--METHOA------------------------------------------------------------------

	/// <summary>
	/// 通貨の設定
	/// </summary>
	public void SetCurrency( int seal, int freeSeal, int coin, int freeCoin )
	{
		// Each count is shown as a plain integer followed by 個.
		sealLabel_.text = string.Empty + seal + "個";
		freeSealLabel_.text = string.Empty + freeSeal + "個";
		coinLabel_.text = string.Empty + coin + "個";
		freeCoinLabel_.text = string.Empty + freeCoin + "個";
	}
}
