/*
 * Persistent audio player that adds all of its sources to its own GameObject in Awake: one looping
 * BGM source and three effect pools. BGM comes either from SoundSetting or from asset bundles,
 * which are loaded once and cached by id; asking for the id already marked as current does
 * nothing. Plain effects take the first idle source of a 16-slot pool and are dropped when all are
 * busy. Overlap effects take an idle slot or else restart a busy one, and looping effects share
 * two sources. Effect muting blocks new effect playback and sets NGUI's UI sound volume.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class SoundManager : Singleton<SoundManager>
{
	private void Awake()
	{
		// Keeps the manager and its sources alive across scene loads.
		UnityEngine.Object.DontDestroyOnLoad(this);
		this.assetbundleBgmList_ = new Dictionary<int, AudioClip>();
		this.bgmAudioSource_     = (base.gameObject.AddComponent("AudioSource") as AudioSource);
		this.bgmAudioSource_.loop = true;
		this.effectAudioSourcePool_ = new AudioSource[16];
		for (int i = 0; i < 16; i++)
		{
			this.effectAudioSourcePool_[i] = (base.gameObject.AddComponent("AudioSource") as AudioSource);
		}
		this.overlapAudioSourcePool_ = new AudioSource[16];
		for (int j = 0; j < 16; j++)
		{
			this.overlapAudioSourcePool_[j] = (base.gameObject.AddComponent("AudioSource") as AudioSource);
		}
		this.effectAudioLoop_ = new AudioSource[2];
		for (int k = 0; k < 2; k++)
		{
			this.effectAudioLoop_[k] = (base.gameObject.AddComponent("AudioSource") as AudioSource);
			this.effectAudioLoop_[k].loop = true;
		}
	}

	public void PlayBGM(int bgmId)
	{
		// Skipping the current id avoids restarting a running track. StopBGM and PauseBGM reset
		// the id to -1 so that the same track can start again.
		if (this.playBgmId_ == bgmId)
		{
			return;
		}
		AudioClip bgm = SoundSetting.Instance.GetBgm(bgmId);
		if (bgm != null)
		{
			this.bgmAudioSource_.clip = bgm;
			this.bgmAudioSource_.Play();
			this.playBgmId_ = bgmId;
		}
		else
		{
			// On a missing clip, playBgmId_ keeps its previous value.
			CLog.Log("PlayBGM BGM NULL", CLog.LEVEL.WARNING);
		}
	}

	public void PlayBGM(SoundManager.BGM_INDEX bgmId)
	{
		this.PlayBGM((int)bgmId);
	}

	public void PlayAssetbundleBGM(int bgmId)
	{
		// A first request for an id only starts a load. LoadBgmResourceComplete caches the clip
		// and calls this method again, which then plays it through the branch below.
		if (!this.assetbundleBgmList_.ContainsKey(bgmId))
		{
			// Each load request restores its own id before the completion handler runs.
			this.requestLoadAbBgmId_ = bgmId;
			// For example, id 3 gives ".../Sound/Bgm/bgm3.mp3.unity3d".
			string abPath = string.Concat(new object[]
			{
				"Assets/ABResource/_Resources/AB/Sound/Bgm/bgm",
				bgmId,
				".mp3.unity3d"
			});
			AssetBundleManager.LoadSingleAssetbundle(abPath, new AssetBundleManager.SingleAbLoadCallback((output, error) =>
			{
				this.requestLoadAbBgmId_ = bgmId;
				this.LoadBgmResourceComplete(output, error);
			}));
		}
		else if (this.playBgmId_ != bgmId && this.assetbundleBgmList_.ContainsKey(bgmId))
		{
			AudioClip audioClip = this.assetbundleBgmList_[bgmId];
			if (audioClip != null)
			{
				this.bgmAudioSource_.clip = audioClip;
				this.bgmAudioSource_.Play();
				this.playBgmId_ = bgmId;
			}
			else
			{
				CLog.Log("PlayAssetbundleBGM BGM NULL", CLog.LEVEL.WARNING);
			}
		}
	}

	public void PlayAssetbundleBGM(SoundManager.BGM_INDEX bgmId)
	{
		this.PlayAssetbundleBGM((int)bgmId);
	}

	private void LoadBgmResourceComplete(Dictionary<string, UnityEngine.Object> output, string error)
	{
		// Anything other than an empty error string, null included, is treated as a failure, and
		// nothing is cached.
		if (error != string.Empty)
		{
			CLog.Log("LoadBgmResourceComplete Fail - Error : " + error, CLog.LEVEL.ERROR);
			return;
		}
		List<string> list = new List<string>(output.Keys);
		// Uses the first asset in the output as the clip. An empty output or an asset that is not
		// an AudioClip throws here.
		AudioClip item = (AudioClip)((UnityEngine.Object)output[list[0]]);
		// The key is the id that the completion lambda stored just before this call.
		this.assetbundleBgmList_[this.requestLoadAbBgmId_] = item;
		this.PlayAssetbundleBGM(this.requestLoadAbBgmId_);
	}

	public void StopBGM()
	{
		this.bgmAudioSource_.Stop();
		this.playBgmId_ = -1;
	}

	public void PauseBGM()
	{
		// Stops the source and clears playBgmId_, so a later PlayBGM with the same id plays again.
		this.bgmAudioSource_.Stop();
		this.playBgmId_ = -1;
	}

	public void PlayEffectLoop(int effectId)
	{
		if (this.bEffectMute_)
		{
			return;
		}
		AudioClip effect = SoundSetting.Instance.GetEffect(effectId);
		if (effect != null)
		{
			this.PlayEffectLoop(effect);
		}
	}

	public void PlayEffectLoop(AudioClip audioClip)
	{
		if (this.bEffectMute_)
		{
			return;
		}
		// If both loop sources are busy, num stays -1 and the clip is not played.
		int num = -1;
		for (int i = 0; i < 2; i++)
		{
			if (!this.effectAudioLoop_[i].isPlaying)
			{
				num = i;
				break;
			}
		}
		if (num != -1)
		{
			this.effectAudioLoop_[num].clip = audioClip;
			this.effectAudioLoop_[num].Play();
		}
	}

	private void StopEffectLoop(AudioClip audioClip)
	{
		for (int i = 0; i < 2; i++)
		{
			// Stops only the first matching source, so a clip looping on both sources needs two
			// calls.
			if (this.effectAudioLoop_[i].isPlaying && this.effectAudioLoop_[i].clip == audioClip)
			{
				this.effectAudioLoop_[i].Stop();
				break;
			}
		}
	}

	public void StopEffectLoop(int effectId)
	{
		// Unlike the play methods, stopping is not blocked by the mute flag.
		AudioClip effect = SoundSetting.Instance.GetEffect(effectId);
		this.StopEffectLoop(effect);
	}

	public void StopEffectLoopAll()
	{
		for (int i = 0; i < 2; i++)
		{
			this.effectAudioLoop_[i].Stop();
		}
	}

	public void PlayEffect(AudioClip audioClip, bool bOverlap = false)
	{
		if (this.bEffectMute_)
		{
			return;
		}
		if (audioClip == null)
		{
			CLog.Log("PlayEffect Effect NULL", CLog.LEVEL.WARNING);
			return;
		}
		if (!bOverlap)
		{
			int num = -1;
			for (int i = 0; i < 16; i++)
			{
				if (!this.effectAudioSourcePool_[i].isPlaying)
				{
					num = i;
					break;
				}
			}
			// When all 16 plain sources are busy, the effect is dropped.
			if (num != -1)
			{
				this.effectAudioSourcePool_[num].clip = audioClip;
				this.effectAudioSourcePool_[num].Play();
			}
		}
		else
		{
			int num2 = -1;
			for (int j = 0; j < 16; j++)
			{
				if (!this.overlapAudioSourcePool_[j].isPlaying)
				{
					num2 = j;
					break;
				}
			}
			// With every overlap source busy, this picks the one furthest into its clip and
			// restarts it with the new clip. If every time is 0, num2 stays -1 and nothing plays.
			if (num2 == -1)
			{
				float num3 = 0f;
				for (int k = 0; k < 16; k++)
				{
					if (this.overlapAudioSourcePool_[k].time > num3)
					{
						num2 = k;
						num3 = this.overlapAudioSourcePool_[k].time;
					}
				}
			}
			if (num2 >= 0 && num2 < 16)
			{
				this.overlapAudioSourcePool_[num2].clip = audioClip;
				this.overlapAudioSourcePool_[num2].Play();
			}
		}
	}

	public void PlayEffect(int effectId, bool bOverlap = false)
	{
		AudioClip effect = SoundSetting.Instance.GetEffect(effectId);
		if (effect != null)
		{
			this.PlayEffect(effect, bOverlap);
		}
	}

	public void PlayEffect(SoundManager.EFFECT_INDEX effectId, bool bOverlap = false)
	{
		AudioClip effect = SoundSetting.Instance.GetEffect((int)effectId);
		if (effect != null)
		{
			this.PlayEffect(effect, bOverlap);
		}
	}

	public void SetBGMVolume(float vol)
	{
		this.bgmAudioSource_.volume = vol;
	}

	public void SetEffectVolume(float vol)
	{
		// Only the plain effect pool gets the volume; overlap and loop sources keep their own.
		for (int i = 0; i < 16; i++)
		{
			this.effectAudioSourcePool_[i].volume = vol;
		}
	}

	public void BgmMute(bool bMute)
	{
		this.bBgmMute_ = bMute;
		this.bgmAudioSource_.mute = this.bBgmMute_;
	}

	public void EffectMute(bool bMute)
	{
		this.bEffectMute_ = bMute;
		if (this.bEffectMute_)
		{
			// Also silences NGUI's built-in UI sounds, which read NGUITools.soundVolume.
			NGUITools.soundVolume = 0f;
		}
		else
		{
			NGUITools.soundVolume = 1f;
		}
	}

	/// <summary>
	/// -1 means no BGM is marked as playing.
	/// </summary>
	private int playBgmId_ = -1;

	private const int EFFECT_POOL_SIZE = 16;

	private const int EFFECT_LOOP_POOL_SIZE = 2;

	private const int OVERLAP_POOL_SIZE = 16;

	private AudioSource bgmAudioSource_;

	private AudioSource[] effectAudioSourcePool_;

	private AudioSource[] overlapAudioSourcePool_;

	private AudioSource[] effectAudioLoop_;

	private Dictionary<int, AudioClip> assetbundleBgmList_;

	/// <summary>
	/// Id of the asset-bundle BGM whose load result is currently being stored.
	/// </summary>
	private int requestLoadAbBgmId_;

	private bool bBgmMute_;

	private bool bEffectMute_;

	public bool IsBgmMute
	{
		get
		{
			return this.bBgmMute_;
		}
	}

	public bool IsSeMute
	{
		get
		{
			return this.bEffectMute_;
		}
	}

	/// <summary>
	/// The int value of each member is the id passed to PlayBGM and PlayAssetbundleBGM, so order
	/// matters: TITLE is 0 and BATTLE_RESULT_LOSE is 9.
	/// </summary>
	public enum BGM_INDEX
	{
		TITLE,
		LOBBY,
		BATTLE,
		BATTLE_2X,
		GACHA,
		RAID,
		KYOUKA,
		EVENTBATTLE,
		BATTLE_RESULT_WIN,
		BATTLE_RESULT_LOSE
	}

	/// <summary>
	/// The int value of each member is the id passed to SoundSetting.GetEffect, so reordering
	/// members changes which clip plays.
	/// </summary>
	public enum EFFECT_INDEX
	{
		SKILL_ICE,
		SKILL_METEO,
		SKILL_TORNADO,
		DEFAULT_ATTACK,
		DEFAULT_ATTACK_HIT,
		KARASU_NAKI,
		CLOUD_POP,
		BATTLE_START,
		GAME_START,
		LOSE,
		VICTORY,
		REGAME,
		DEFAULT_TAB,
		DEFAULT_SLIDE,
		DEFAULT_POPUP,
		LEADER_SETTING,
		LEVEL_UP,
		DEFAULT_CHECKBOX,
		DAILY_BONUS,
		STAGE_PUSH,
		STAGE_ERROR,
		GROUP_SLIDE,
		BT_ITEM,
		GET_COIN_BY_MINIGAME,
		TITLE_CALL,
		SKILL_MUTEKI,
		SKILL_SLOW,
		ICE_EFFECT,
		METEO_EFFECT,
		MUTEKI_START_EFFECT,
		MUTEKI_LOOP_EFFECT,
		SLOW_EFFECT,
		TORNADO_EFFECT,
		LEADER_SKILL_DEFAULT,
		BUFF_LOOP,
		ACTION_KAMEN_START,
		ACTION_KAMEN_BIM,
		POPUP_CLOSE,
		OMIYAGE_GET,
		SUCCESS,
		SUCCESS_BIG,
		MENU_OPEN,
		TOWER_DAMAGE,
		TOWER_DESTROY,
		LEADER_SKILL_READY,
		FRIEND_CALL
	}
}
