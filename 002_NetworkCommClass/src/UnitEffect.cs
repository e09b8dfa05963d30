/*
 * Inspector-serialized effect settings for a unit: effect ids for melee hit, critical, stun and
 * run, their sizes, the particle tint and the hit position offset.
 */
using UnityEngine;

[System.Serializable]
/// <summary>
/// 유닛 이펙트 관련
/// </summary>
public class UnitEffect
{
	[Header("Particle System Color")]
	public bool			applyColorParticleSystem;

	//Effect id
	[Header( "Effects Settings" )]
	public int			meleeHitEffectId_;
	public int			criticalEffectId_ = 1;
	public int			stunEffectId_		= 9;
	public int			runEffectId_;
	public float		runEffectSize			= 1.0f;
	public float		size					= 1.0f;

	//이펙트 색상
	public Color		colorParticleSystem = Color.white;
	//이펙트 위치
	public bool			hasMelleHitInsideAnimation_;
	public HitPosition	hit_position_;
	public Vector2		off_hit_position;
}
