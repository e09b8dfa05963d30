/*
 * Plays per-unit action sounds and leader-skill sounds from a name-to-clip dictionary supplied by
 * SetResource. Play builds a key from the unit index and action, and plays the clip through
 * SoundManager when the key maps to a non-null clip. When the key is missing, only ATTACK_HIT
 * falls back to a default hit effect. LeaderSkillPlay does the same for an id, with no fallback.
 */
using UnityEngine;
using System.Collections.Generic;

/*
 *	캐릭터 사운드 플레이어 
 */
public class UnitSoundPlayer : Singleton<UnitSoundPlayer>
{
	public enum ActionID {
		NONE = 0,
		ATTACK,
		ATTACK_HIT,
		DAMAGE,
		STUN,
		IDLE,
		CRITICAL
	}
	
	//
	private Dictionary<string, AudioClip>	audioClip_ = new Dictionary<string, AudioClip> ();
	
	void Start()
	{
		
	}
	
	void Update ()
	{
	
	}
	
	public void SetResource( System.Collections.Generic.Dictionary<string, AudioClip> resource )
	{
		// Keeps the caller's dictionary itself, so ClearClip empties that same dictionary. A null
		// argument makes later plays log a warning and return.
		audioClip_ = resource;
	}
	
	public void Play( int unitIndex,ActionID action )
	{
		PlayService( unitIndex,action );
	}
	
	public void LeaderSkillPlay(int id){
		Debug.Log("leader skill sound "+id);
		PlayLeaderSkillService(id);
	}
	
	private void PlayService( int unitIndex, ActionID action )
	{
		if ( audioClip_ == null ) {
			CLog.Log( "UnitSoundPlayer Play - audioClip_ is null ", CLog.LEVEL.WARNING );
			return;
		}
		string audioID = GetAudioFileName(unitIndex, action);
		// A key present with a null clip plays nothing and does not fall back.
		if ( audioClip_.ContainsKey( audioID ) ) {

			if( audioClip_[ audioID ] != null ) {
				Singleton<SoundManager>.Instance.PlayEffect( audioClip_[audioID], true );		
			}
		}
		else {
			switch ( action ) {
			case ActionID.ATTACK:
				break;
			case ActionID.ATTACK_HIT:
				Singleton<SoundManager>.Instance.PlayEffect( SoundManager.EFFECT_INDEX.DEFAULT_ATTACK_HIT );
				break;
			case ActionID.DAMAGE:
				break;
			case ActionID.STUN:
				break;
			case ActionID.CRITICAL:
				break;
			case ActionID.IDLE:
				break;
			}
		}
	}

	private void PlayLeaderSkillService(int id){
		if ( audioClip_ == null ) {
			CLog.Log( "UnitSoundPlayer Play - audioClip_ is null ", CLog.LEVEL.WARNING );
			return;
		}

		// Leader-skill keys are ls_sound_ followed by the id, e.g. ls_sound_5.
		string audioID = "ls_sound_"+id;
		Debug.Log(audioID);
		if ( audioClip_.ContainsKey( audioID ) ) {
			if( audioClip_[ audioID ] != null ) {
				Singleton<SoundManager>.Instance.PlayEffect( audioClip_[audioID], true );		
			}else{
				Debug.Log("leader skill sound is null");
			}
		}else{
			Debug.Log("leader skill sound is null");
		}
	}

	public void ClearClip()
	{
		audioClip_.Clear();
	}
	
	public string GetAudioFileName( int unitIndex, ActionID actionId )
	{
		// Unit 12 with ATTACK_HIT gives us12ah; NONE adds no suffix and gives us12.
		string audioName = "us" + unitIndex;

		switch ( actionId ) {
		case ActionID.ATTACK:
			audioName	 += "a";
			break;
		case ActionID.ATTACK_HIT:
			audioName	 += "ah";
			break;
		case ActionID.DAMAGE:
			audioName	 += "d";
			break;
		case ActionID.STUN:
			audioName	 += "s";
			break;
		case ActionID.CRITICAL:
			audioName	 += "c";
			break;
		case ActionID.IDLE:
			audioName	 += "i";
			break;
		}

		return audioName;
	}
}
