/*
 * Plays one effect clip through SoundManager, either on demand or once on Start after delay_
 * seconds when autoPlay_ is set.
 */
using UnityEngine;


public class EffectSoundPlay : MonoBehaviour {
	
	public bool			autoPlay_;
	public float		delay_;
	public AudioClip	audioClip_;
	
	void Start () {
		if( autoPlay_ )	Invoke( "Play", delay_ );
	}
	
	public void Play(){
		Singleton<SoundManager>.Instance.PlayEffect( audioClip_ , false );
	}
}
