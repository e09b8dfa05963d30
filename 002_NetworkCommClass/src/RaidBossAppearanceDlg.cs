using UnityEngine;

/// <summary>
/// レイドを作る前の確認ダイアログ(イメージ表示)
/// Note:でかいのを作るーッとか言って出す
/// </summary>
public class RaidBossAppearanceDlg: DialogBase {

	/// <summary>
	/// Dialog with no behaviour of its own beyond DialogBase.
	/// </summary>
	public RaidBossAppearanceDlg ()
	{
		
	}
}
