/*
 * Serializable flags and optional particle transforms for a missile's start and end effects.
 */
using UnityEngine;
[System.Serializable]
public class MissileEffects {
	public bool hasInitParticleEffect= false;
	public bool hasInitSpriteEffect= false;
	
	public bool hasEndParticleEffect= false;
	public bool hasEndSpriteEffect= false;

	public Transform initParticleEffect = null;
	public Transform endParticleEffect = null;

}
