/*
 * Holds dialog prefabs in a ScriptableObject that is loaded on first access from Resources at
 * "Setting/Dialog". Callers look up a dialog entry by name and read the shared main UI and mask
 * objects.
 */
using UnityEngine;

public class DialogSetting : ScriptableObject
{
	// インスタンシング.
	private static DialogSetting inst_;

	[System.Serializable]
	public class DialogInfo
	{
		public string name_;
		public GameObject obeject_;
	}

	[SerializeField] private GameObject dialogMainUI_;
	[SerializeField] private GameObject dialogMask_;
	[SerializeField] private DialogInfo[] dialogInfoArry_;

	public static DialogSetting Instance
	{
		get
		{
			// なければ作る.
			if( inst_ == null )
			{
				inst_ = Resources.Load( "Setting/Dialog" ) as DialogSetting;
			}
			return inst_;
		}
	}
	
	/// <summary>
	/// Searches the array in order and returns the first entry whose name_ matches exactly, or null
	/// when none does.
	/// </summary>
	public DialogInfo GetInfo( string name )
	{
		for( int i = 0 ; i < dialogInfoArry_.Length ; i++ )
		{
			if( dialogInfoArry_[i].name_ == name )
			{
				return dialogInfoArry_[i];
			}
		}

		return null;
	}
	
	public GameObject DialogMainUI
	{
		get
		{
			return dialogMainUI_;
		}
	}
	public GameObject DialogMask
	{
		get
		{
			return dialogMask_;
		}
	}

}
