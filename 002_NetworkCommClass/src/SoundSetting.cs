/*
 * Keeps background music and effect clips in a ScriptableObject loaded on first access from
 * Resources at "Setting/Sound", and returns them by index.
 */
using UnityEngine;

public class SoundSetting : ScriptableObject
{
	// インスタンシング.
	private static SoundSetting inst_;

	[SerializeField] private AudioClip[] bgmList_;

	[SerializeField] private AudioClip[] effectList_;

	public static SoundSetting Instance
	{
		get
		{
			// なければ作る.
			if( inst_ == null )
			{
				inst_ = Resources.Load( "Setting/Sound" ) as SoundSetting;
			}
			return inst_;
		}
	}
	
	/// <summary>
	/// An index at or past the array length logs an error and returns null instead of a clip.
	/// </summary>
	public AudioClip GetBgm(int index)
	{
		if( bgmList_.Length <= index )
		{
			CLog.Log("GetBgm index Error",CLog.LEVEL.ERROR);
			return null;
		}
		return bgmList_[index];
	}
	
	public AudioClip GetEffect(int index)
	{
		if( effectList_.Length <= index )
		{
			CLog.Log("GetEffect index Error",CLog.LEVEL.ERROR);
			return null;
		}
		return effectList_[index];
	}

}
