/*
 * Base component for battle units. It holds the team, the unit info and hit points, and offers
 * virtual hooks (damage, attack, move, state, setup) that subclasses fill in. InitUnit binds the
 * team manager and info, attaches a pooled master effect where the battle type allows it, and then
 * calls OnUnitSetting. SetDepth walks the child hierarchy to put every sprite, particle and
 * skinned mesh on one sorting layer, offset by a depth, and collects the sprites that the color,
 * blink and death code later recolor. Magic states are recorded in a bit array, with invincibility
 * handled here through a shield object and a delayed reset. OnDeathEvent pays the unit's drop
 * sigen to the other side, shows the destroy effect and hands the unit back to its team manager.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using PathologicalGames;
using DaikonForge.Tween;
using DaikonForge.Tween.Tweenables;


/*
 *	유닛 클래스 
 */

public class Unit : MonoBehaviour
{
	/// <summary>
	/// Also used as a bit index; MAX_COUNT is the bit array's length (3), not a real state.
	/// </summary>
	public enum UNIT_MAGIC_STATE
	{
		FREEZE,
		SLOW,
		INVINCIBLE,
		MAX_COUNT
	}


	protected const float	DAMAGE_FLASH_TIME = 0.1f;		// 데미지 입고 깜빡 거리는 시
	protected const float	DEATH_FADE_OUT_TIME = 0.5f;		// 몬스터가 죽엇을때 사라 시간 

	public AnimationController	unitController_ = null;
	public RuntimeAnimatorController	masterUnitAnimationController_ = null;
	
	//	유닛 속성 관련 
	protected UnitManager		myteamManager_ = null;		//	자신 유닛의 팀 매니져 
	public int					unitId = 0;					//	몬스터 arr Index	
	/// <summary>
	/// Guards Start so upScale_ multiplies localScale only once; a second multiply would turn a
	/// scale of 1.5 into 2.25.
	/// </summary>
	private bool				isUpscaled_ = false;
	public float            	upScale_ = 1f;
	protected UnitInfoForBattle	unitInfo_ = null;

	[HideInInspector]
	public int					hp_;						// 체력
	protected int				maxHp_;		

	protected SpriteRenderer                     	mainbodySpriteRenderer = null;			// sprite renderer component of iniital main body 
	/// <summary>
	/// Filled by SetDepth and GetSpriteRenderer. SetSpriteColor, blinking, StopBlinkEffect and
	/// OnDeathEvent change only these sprites, so shadows and sprites named with "effect" keep
	/// their color.
	/// </summary>
	protected List<SpriteRenderer>               	spriteRendererList = new List<SpriteRenderer>();
	
	
	protected Unit               	currentTargetUnit_ = null;				// 현재 공격 대상(유닛 또는 성)
	protected bool              	bNodamage_ = false;						// 데미지 입지 않은 무적 체크
	protected bool              	bExhibitionMode = false;					// no backImage, not move, not attack , only animation idle
    /// <summary>
    /// Created on the first SetMagicState call and null until then; bits are only ever set in the
    /// code shown, never cleared.
    /// </summary>
    public System.Collections.BitArray	currentMagicStateBitArray_;			

	protected Color             	originalColor;							// 원래 유닛 바디 칼라

	// sortingOrder of body means top sortingOrder of all sprites except slider.
	private string               	spriteSortingLayerName = null;		
	/// <summary>
	/// Highest sorting order seen by SetDepthRecursive; ShowDestroyEffect draws the death effect at
	/// this order.
	/// </summary>
	private int                  	topSpriteSortingOrder = 1;
	private int                  	sortingOrderMin = 1;
	
	//	MasterUnit Effect
	private MasterUnitEffect    	masterUnitEffect = null;

    protected bool					bForceInvincibleTutorialUnit = false;
	[HideInInspector]
	public bool 					tempPause = false;

    
	/// <summary>
	/// Alpha tween from BlinkEffect, kept so InitUnit, StopBlinkEffect and ClearValues can stop and
	/// release it.
	/// </summary>
	private Tween<float>			blinkTween = null;
    #region  virtual function area

	// 유닛 상태 방향 저장 (-1 or 1)
	public int       direction
    {
		get;set;
	}
	
	public virtual void Damage( int atk ) {} 
	public virtual void Attack() {} 
	public virtual void Move() {}
	protected virtual void Die() {}
	public virtual MoveableUnit.UNIT_LOGIC_STATE GetState() {
		return MoveableUnit.UNIT_LOGIC_STATE.NOTHING;
	}
	
	public virtual void UnitStatusApply() {}
	public virtual void OnUnitSetting() {}

	public virtual List<int>	GetEffectIdList() {
		return new List<int>();
	}
    #endregion

	public Vector3 GetPosition() {
		return	transform.position;
    }


	public void ForceInvincibleUnitForTutorial(){
		bForceInvincibleTutorialUnit = true;
	}


	//
	public virtual void OnStart()
	{
	}

	void	Start()
	{
		if( isUpscaled_ == false ) {
			gameObject.transform.localScale *= upScale_;
			isUpscaled_ = true;
		}

		OnStart();
	}

	//
	void	SetInvincibleMode( float time )
	{
		// Raises the flag that IsInvincibleMode returns, shows a shield around the body sprite,
		// and schedules InvokeResetBaseInvincible by name to drop both after time seconds.
		bNodamage_ = true;

		CreateShieldInvencible( GetSpriteRenderer() );

		//	time동안만 무적 상태로 유지 
		Invoke("InvokeResetBaseInvincible", time );
	}
    
    
    /*
     *  Get sorting order of top sprite about this unit
     */
    public int GetSpriteSortingOrder()
    {
        return topSpriteSortingOrder;
    }

    /*
     *  get sorting Layer name
     */
    public string   GetSpriteSortingLayerName()
    {
        return  spriteSortingLayerName;
    }

    public void SetDepth(GameObject target, int depth, string nameLayer)
	{
        // Rebuilds the collected list from scratch, so each call decides which sprites later
        // recoloring reaches.
        spriteRendererList.Clear();
        
    	spriteSortingLayerName      = nameLayer;
        
		SetDepthRecursive(target, depth, nameLayer);
        // Starting the search at depth means a shift happens only when a collected sprite had a
        // negative order before the offset. Example: depth 10 with sprites at -3 and 2 gives 7 and
        // 12; the minimum of 7 means a shift of 3, ending at 10 and 15.
        int     newMinSortingOrder = depth;
        foreach( SpriteRenderer  sprite in spriteRendererList )
        {
            if (sprite.sortingOrder < newMinSortingOrder)
            {
                newMinSortingOrder  = sprite.sortingOrder;
            }
        }
        
        // if minimun sorting order is under depth, re adjust sorting order 
        if (newMinSortingOrder < depth)
        {
            // how many increase order
            int     diffValue           = depth - newMinSortingOrder;
            foreach( SpriteRenderer  sprite in spriteRendererList )
            {
                sprite.sortingOrder     += diffValue;
            }
            
        }
        
        // Stores the minimum found before the shift (7 in the example above), not the order after
        // it.
        sortingOrderMin = newMinSortingOrder;

	}
    
    public int GetSortingMinDepth()
    {
        return  sortingOrderMin;
    }
    
	void	SetDepthRecursive(GameObject target, int depth, string nameLayer)
	{
		// Children are handled before the object itself. Orders are added to rather than replaced,
		// so a second SetDepth on the same hierarchy stacks the offset; shadows are the exception
		// and are set to exactly depth.
		for( int i = 0; i< target.transform.childCount; ++i ) {
			SetDepthRecursive( target.transform.GetChild(i).gameObject, depth, nameLayer );
		}
        
		SpriteRenderer sprite = target.GetComponent<SpriteRenderer>();
		if ( sprite != null ) {
            // Name checks run in order, so a name with both shadow and body counts as shadow.
            // Effect sprites are offset but left out of the list, so recoloring skips them.
            if (target.name.Contains("shadow"))
            {
                sprite.sortingOrder     = depth;
            }
            else if (target.name.Contains("body") || (target.name == "Animation") )
            {
                sprite.sortingOrder     += depth;
                spriteRendererList.Add(sprite);
            }
            // effect 
            else if (target.name.Contains("effect"))
            {
                sprite.sortingOrder     += depth;
            }
            else
            {
                spriteRendererList.Add(sprite);
                sprite.sortingOrder     += depth;
            }
            sprite.sortingLayerName     = nameLayer;
            
            if (topSpriteSortingOrder < sprite.sortingOrder)
            {
                topSpriteSortingOrder   = sprite.sortingOrder;
            }
		}
		else {
			// Particles and skinned meshes get the same layer and offset, but only a skinned mesh
			// can raise the top order.
			ParticleSystem particleRender =  target.GetComponent<ParticleSystem>();
			if ( particleRender != null) {
				particleRender.renderer.sortingLayerName = nameLayer;
				particleRender.renderer.sortingOrder += depth;
			}
			else {
				SkinnedMeshRenderer skinnedMeshRenderer = target.GetComponent<SkinnedMeshRenderer>();
				if ( skinnedMeshRenderer != null ) {
					skinnedMeshRenderer.sortingLayerName = nameLayer;
					skinnedMeshRenderer.sortingOrder += depth;        
                    if (topSpriteSortingOrder < skinnedMeshRenderer.sortingOrder)
                    {
                        topSpriteSortingOrder   = skinnedMeshRenderer.sortingOrder;
                    }
				}
			}
		}
	}
	/// <summary>
	/// Runs through Invoke from SetInvincibleMode and finds the shield by the "(Clone)" name Unity
	/// gives an instantiated object.
	/// </summary>
	void	InvokeResetBaseInvincible()
	{
		Transform invincibleShield = MomoUtil.GetChildTransformResursive( gameObject, "Invencible_shield(Clone)" );
		if ( invincibleShield != null ) {
			Destroy( invincibleShield.gameObject );
		}
		
		bNodamage_	= false;
	}
    
    /// <summary>
    ///  return body sprite renderer
    /// </summary>
    /// <returns></returns>
	public virtual SpriteRenderer  GetSpriteRenderer() {
    
		// Searched once and cached. A renderer on a child named main_body is preferred, then one
		// named Animation, and the one found is added to the list once. If neither exists, the
		// field stays null and the search repeats on the next call.
		if( mainbodySpriteRenderer == null ) {
        	SpriteRenderer	spriterender = null;

			Transform	mainBody = MomoUtil.GetChildTransformResursive( gameObject, "main_body" );
			
			Transform	animation = MomoUtil.GetChildTransformResursive( gameObject, "Animation" );
			
			if ( mainBody != null && mainBody.GetComponent<SpriteRenderer>() != null ) {
				spriterender = mainBody.GetComponent<SpriteRenderer>();
			}
			else if ( animation != null && animation.GetComponent<SpriteRenderer>() != null ) {
				spriterender = animation.GetComponent<SpriteRenderer>();
			}
	        
			if ( spriterender != null ) {
	            spriteRendererList.Add(spriterender);
			}
			
			mainbodySpriteRenderer	= spriterender;
		}
		return mainbodySpriteRenderer;
    }

    /// <summary>
    ///  set units sprite color
    /// </summary>
    /// <param name="color"></param>
	public void SetSpriteColor( Color color ) 
	{
        foreach( SpriteRenderer  sprite in spriteRendererList )
        {
            sprite.color    = color;
        }
	}
	
    public virtual bool IsInvincibleMode()
    {
        return  bNodamage_;
    }

	public void InitUnit(UnitManager myteam, UnitInfoForBattle unitInfo) {
		// Null info is expected only for tower ids. For other units the error is logged, and
		// logged again below, but setup still continues.
		if(unitInfo == null && !MomoUtil.IsTowerUnit(unitId)){
			Debug.LogError(unitId.ToString()+" error unit info is null");
		}

		// Stops any blink tween left from earlier use, so it cannot keep changing alpha after
		// re-initialization.
		if (blinkTween != null)
		{
			blinkTween.Stop();
			blinkTween.Release();
			blinkTween = null;
		}
		
		direction = 1;
		myteamManager_ = myteam;
		unitInfo_ = unitInfo;
		
		if ( unitInfo_ == null ) {
			if(!MomoUtil.IsTowerUnit(unitId)){
				Debug.Log( unitId );
 				Debug.LogError("unit info is null!");
			}
		}
		else {

			// In a friend battle, every non-tower master unit on either team gets the master
			// animator and effect. In other battles, only master units on the player's team do.
			if( Singleton<BattleDataController>.Instance.GetBattleType () == Define.BattleType.FRIEND_BATTLE ) {
				if( unitInfo.IsMasterUnit() && !MomoUtil.IsTowerUnit(unitId) ) {
					if( masterUnitAnimationController_ != null ) {
						unitController_.GetComponent<Animator>().runtimeAnimatorController = masterUnitAnimationController_;
					}

					// The effect root comes from OtherPool and goes back there in OnDeathEvent or
					// ClearValues.
					Transform masterEffectRoot = PoolManager.Pools["OtherPool"].Spawn(Singleton<PrefabManager>.Instance.GetGeneralPrefab("BuiltInEffect/master_effect_root") );
					masterUnitEffect = masterEffectRoot.GetComponent<MasterUnitEffect>();
					masterUnitEffect.ChainUnit( this );
				}	
			}
			else {
				if( myteamManager_ == Singleton<GameManager>.Instance.playerUnitManager_ && unitInfo.IsMasterUnit() && !MomoUtil.IsTowerUnit(unitId) ) {
					if( masterUnitAnimationController_ != null ) {
						unitController_.GetComponent<Animator>().runtimeAnimatorController = masterUnitAnimationController_;
					}

					Transform masterEffectRoot = PoolManager.Pools["OtherPool"].Spawn(Singleton<PrefabManager>.Instance.GetGeneralPrefab("BuiltInEffect/master_effect_root") );
					masterUnitEffect = masterEffectRoot.GetComponent<MasterUnitEffect>();
					masterUnitEffect.ChainUnit( this );
				}			
			}
			

			
		}

		// Subclass hook, called last so it sees the team and info set above.
		OnUnitSetting();
	}
	
	public virtual bool isTower()
	{
		return	false;
	}

	public Unit	GetTargetUnit()
	{
		return	currentTargetUnit_;
	}
	
    /*
    *    UnitInfo관련
    */
    public UnitInfoForBattle GetUnitInfo() {
        return unitInfo_;
    }

    public void SetUnitInfo(UnitInfoForBattle info) {
        unitInfo_ = info;
        // Resets hp_ to full: an info with 500 HP gives maxHp_ 500 and hp_ 500.
        maxHp_ = info.GetHP();
        hp_ = maxHp_;
    }

    /* 
    *    Control logic flow area
    */
    public  bool    IsDie() {
        // Zero and overkill both count, so hp_ of -20 is dead.
        return hp_ <= 0;
    }
	
	public int	GetMaxHp()
	{
		return	maxHp_;
	}
	
	public virtual void SetHp( int maxhp, int currenhp = 0 )
	{
	}
	
	private void ShowDestroyEffect()
	{
        // The effect sits one world unit above footCenterPoint when that child exists, otherwise
        // above the unit's own position.
        Vector3     effectWorldPosition     = this.transform.position;
        
        
        // find foot point
        Transform       footTransform       = this.transform.FindChild("footCenterPoint");
        if (footTransform != null)
        {
            effectWorldPosition             = footTransform.position;    
        }
        
        // up about 1.0
        effectWorldPosition     += Vector3.up;
        
        Transform       particleObj  = PoolManager.Pools["OtherPool"].Spawn(Singleton<PrefabManager>.Instance.GetEffectPrefab(27) , effectWorldPosition, Quaternion.identity);
        
        SpriteRenderer    effectSprite    = particleObj.transform.FindChild("effectSpriteAnimator").GetComponent<SpriteRenderer>();
        SpriteRenderer    bodySprite      = gameObject.transform.FindChild("Animation").GetComponent<SpriteRenderer>();
        
        // Takes the top sorting order and layer from SetDepth so the effect draws over the unit's
        // sprites.
        effectSprite.sortingOrder       = GetSpriteSortingOrder();
        effectSprite.sortingLayerName   = GetSpriteSortingLayerName();
	}

	public void OnDeathEvent()
	{
		// Drop sigen goes to the opposing side. An enemy unit's death pays the player, while a
		// player unit's death pays the enemy controller only in friend battles.
		if ( Singleton<GameManager>.Instance.GetPlayerUnitManager() == myteamManager_ ) {
			if( Singleton<BattleDataController>.Instance.GetBattleType () == Define.BattleType.FRIEND_BATTLE ) {
				Singleton<EnemyController>.Instance.GetSigenManager().IncreaseSigen( GetUnitInfo().GetDropSigen() );
			}
		}
		else {
			Singleton<PlayerController>.Instance.GetSigenManager().IncreaseSigen( GetUnitInfo().GetDropSigen() );
		}

        ShowDestroyEffect();
				
		if ( masterUnitEffect != null ) {
			PoolManager.Pools["OtherPool"].Despawn( masterUnitEffect.transform );
			masterUnitEffect = null;
		}
        
        
        // Restores full alpha with originalColor's RGB on the collected sprites before the unit
        // goes back to its team manager.
        foreach( SpriteRenderer  sprite in spriteRendererList )
        {
            sprite.color        = new Color(originalColor.r, originalColor.g, originalColor.b, 1f);
        }
        
        myteamManager_.ReleaseUnit( this );
	}
    
	public void SetMagicState( UNIT_MAGIC_STATE state, float time = 0f )
	{
		// Sized to MAX_COUNT bits, all false.
		if ( currentMagicStateBitArray_ == null ) {
			currentMagicStateBitArray_ = new System.Collections.BitArray( (int)UNIT_MAGIC_STATE.MAX_COUNT, false );
		}

		currentMagicStateBitArray_.Set( (int)state, true );
		
		// time matters only in the invincible case, where it is the shield's duration in seconds.
		OnChangeMagicStage( state, time );
	}
	
	protected virtual void OnChangeMagicStage( UNIT_MAGIC_STATE state, float time )
	{
		// Only INVINCIBLE acts in this base version; FREEZE and SLOW just have their bit set.
		switch( state ) {
		case UNIT_MAGIC_STATE.FREEZE:
			break;
		case UNIT_MAGIC_STATE.SLOW:
			break;
		case UNIT_MAGIC_STATE.INVINCIBLE:// 무적모드 
			SetInvincibleMode( time );
			break;
		}
	}
	
	public UnitManager GetTeamManager()
	{
		return myteamManager_;
	}
	
	public void SetExhibitionUnit( bool bMasterUnit = false, AnimationController.AnimationCharacter anim = AnimationController.AnimationCharacter.idle )
	{
		// Display-only setup. Fixed orders on the Default layer put the body at 10, over the
		// shadow at 9, over the aura at 1.
		bExhibitionMode 		= true;

		spriteSortingLayerName	= "Default";

		SpriteRenderer mainbodyRenderer = unitController_.GetComponent<SpriteRenderer>();
		
		// If the controller has no renderer of its own, the body is looked up under main_body.
		// Otherwise the controller's renderer is set first, and a main_body renderer, when
		// present, then takes the same fixed order.
		if( mainbodyRenderer == null ) {	// mother robot case 
			Transform mainBodyTransform = MomoUtil.GetChildTransformResursive( unitController_.gameObject, "main_body" );
			if ( mainBodyTransform != null ) {
				mainbodyRenderer = MomoUtil.GetChildTransformResursive( unitController_.gameObject, "main_body" ).GetComponent<SpriteRenderer>();
			}
		}
		else {
			mainbodyRenderer.sortingLayerName	= spriteSortingLayerName;
			mainbodyRenderer.sortingOrder		= 10;
		
			Transform mainBodyTransform = MomoUtil.GetChildTransformResursive( unitController_.gameObject, "main_body" );
			if ( mainBodyTransform != null ) {
				mainbodyRenderer = MomoUtil.GetChildTransformResursive( unitController_.gameObject, "main_body" ).GetComponent<SpriteRenderer>();
			}
		}
		
		if ( mainbodyRenderer != null ) {
			mainbodyRenderer.sortingLayerName	= spriteSortingLayerName;
			mainbodyRenderer.sortingOrder		= 10;
		}
		
		Transform	aura = MomoUtil.GetChildTransformResursive( unitController_.gameObject, "effect_aura" );		
		if ( aura != null  ) {
			SpriteRenderer	auraRenderer	= aura.GetComponent<SpriteRenderer>();
			
			auraRenderer.sortingOrder		= 1;
			auraRenderer.sortingLayerName	= spriteSortingLayerName;
		}
	
		Transform  	shadow = MomoUtil.GetChildTransformResursive( unitController_.gameObject, "shadow" );
		if ( shadow != null  ) {
			shadow.GetComponent<SpriteRenderer>().sortingLayerName		= spriteSortingLayerName;
			shadow.GetComponent<SpriteRenderer>().sortingOrder			= 9;
		}
		
		Transform	footCenterPoint = transform.FindChild( "footCenterPoint" );
		
		if( bMasterUnit ) {
			if( masterUnitAnimationController_ != null ) {
				unitController_.GetComponent<Animator>().runtimeAnimatorController = masterUnitAnimationController_;
			}
			
			// Unlike InitUnit, this instantiates the master effect instead of spawning it from the
			// pool.
			Transform masterEffectRoot = Instantiate(Singleton<PrefabManager>.Instance.GetGeneralPrefab("BuiltInEffect/master_effect_root")) as Transform;
			masterUnitEffect = masterEffectRoot.GetComponent<MasterUnitEffect>();
			masterUnitEffect.ChainUnit( this );
            
		}
		

		// Without footCenterPoint the method returns here, so the anim argument is not applied.
		if ( footCenterPoint == null ) {
			return;
		}
		
		// Moves the controller by minus the foot point's x so the feet line up with the unit's
		// origin; a foot at x 0.3 shifts the controller by -0.3.
		Vector3 pos = unitController_.transform.localPosition;
		pos.x -= footCenterPoint.localPosition.x;
		unitController_.transform.localPosition = pos;
		
		unitController_.SelectAnimation( anim );
	}

	public bool IsExhibitionUnit()
	{
		return	bExhibitionMode;
	}

	public bool  isRanger()
	{
		// True for ids 1 through 999.
		return 	unitId > 0 && unitId < 1000;
	}

	public virtual void ChangeColorEnemyTower( float amount) {

	}

	public virtual void HideHPBar() {}
	public virtual void ShowHPBar( UISlider bar = null) {}

	// 코어관련 
	public void BlinkEffect( float time, float timeGapBlink )
	{
		// Alpha runs from 1 to 0.4 and back, each leg lasting timeGapBlink seconds, on the
		// collected sprites and the invincible shield.
		blinkTween  = new Tween<float>()
            .SetStartValue( 1f )
            .SetEndValue( .4f )
            .SetDuration( timeGapBlink )
            .SetLoopType( TweenLoopType.PingPong )
            .OnExecute( delegate(float value){
		        foreach (SpriteRenderer sprite in spriteRendererList) {
		            sprite.color = new Color(sprite.color.r, sprite.color.g, sprite.color.b, value);
		        }
				// The shield is looked up on every tween step, so one created mid-blink is picked
				// up. It may be a sprite or a particle system.
				Transform invincibleShield = MomoUtil.GetChildTransformResursive( gameObject, "Invencible_shield(Clone)" );
				if( invincibleShield != null ) {
					if ( invincibleShield.GetComponent<SpriteRenderer>() != null ) {
						SpriteRenderer sprite = invincibleShield.GetComponent<SpriteRenderer>();
						sprite.color = new Color( sprite.color.r, sprite.color.g, sprite.color.b, value );						
					}
					else if ( invincibleShield.GetComponent<ParticleSystem>() != null ) {
						ParticleSystem sprite = invincibleShield.GetComponent<ParticleSystem>();
						sprite.startColor = new Color( sprite.startColor.r, sprite.startColor.g, sprite.startColor.b, value );
					}
				}
		});
        blinkTween.Play();
	}

	/// <summary>
	/// Same alpha update as the BlinkEffect delegate, written as a named method.
	/// </summary>
	private void OnUpdateColor(float value) {
		
		foreach (SpriteRenderer sprite in spriteRendererList) {
			sprite.color = new Color(sprite.color.r, sprite.color.g, sprite.color.b, value);
		}
		Transform invincibleShield = MomoUtil.GetChildTransformResursive( gameObject, "Invencible_shield(Clone)" );
		if( invincibleShield != null ) {
			if ( invincibleShield.GetComponent<SpriteRenderer>() != null ) {
				SpriteRenderer sprite = invincibleShield.GetComponent<SpriteRenderer>();
				sprite.color = new Color( sprite.color.r, sprite.color.g, sprite.color.b, value );						
			}
			else if ( invincibleShield.GetComponent<ParticleSystem>() != null ) {
				ParticleSystem sprite = invincibleShield.GetComponent<ParticleSystem>();
				sprite.startColor = new Color( sprite.startColor.r, sprite.startColor.g, sprite.startColor.b, value );
			}
		}
	}

	public void StopBlinkEffect()
	{
		// DAIKON TWEEN
		if (blinkTween != null)
		{
			blinkTween.Stop();
			blinkTween.Release();
			blinkTween = null;
		}
		
		// Sets alpha back to 1 using originalColor's RGB, which also replaces any SetSpriteColor
		// tint on these sprites.
		foreach (SpriteRenderer  sprite in spriteRendererList)
        {
		    sprite.color = new Color(originalColor.r, originalColor.g, originalColor.b, 1f);
		}
	}

	//
	protected void CreateShieldInvencible( SpriteRenderer sprender )	
	{

		// Unity names the instance Invencible_shield(Clone), the name the reset and blink code
		// search for. A unit without a centerAnimation child fails at the position assignment
		// below.
		GameObject invincibleObject = Singleton<PrefabManager>.Instance.GetGeneralPrefab("Invencible_shield").gameObject;
		
		Transform bodypoint = MomoUtil.GetChildTransformResursive( gameObject, "centerAnimation" ); 
		GameObject effectObj = Instantiate(invincibleObject) as GameObject;
		effectObj.transform.position = bodypoint.position;
		effectObj.transform.parent = bodypoint.transform;

		InvencibleShieldController	shield = effectObj.GetComponent<InvencibleShieldController>();
		shield.unitSpriteRender = sprender;
		shield.upScale = upScale_;
	}

	public virtual void ClearValues() {
		if ( masterUnitEffect != null ) {
			// Moved back under the pool's root before being despawned.
			masterUnitEffect.transform.parent = PoolManager.Pools["OtherPool"].transform;
			PoolManager.Pools["OtherPool"].Despawn( masterUnitEffect.transform );
			masterUnitEffect = null;
			Debug.Log( "despawn master effect" );
		}
		Transform iconPoint = MomoUtil.GetChildTransformResursive( gameObject, "iconPoint" );
		if ( iconPoint != null ) {
			// Destroy is deferred to the end of the frame, so the children stay in place and
			// indexing up to childCount stays valid.
			for( int i = 0; i < iconPoint.childCount; ++i ) {
				Destroy( iconPoint.GetChild(i).gameObject );
			}
		}
		
		Transform centerAnimation = MomoUtil.GetChildTransformResursive( gameObject, "centerAnimation" );
		if ( centerAnimation != null ) {
			for( int i = 0; i < centerAnimation.childCount; ++i ) {
				// Children whose names contain master are kept; everything else under
				// centerAnimation, such as the invincible shield, is removed.
				if ( centerAnimation.GetChild(i).gameObject.name.Contains( "master" ) ) {
					continue;
				}
				Destroy( centerAnimation.GetChild(i).gameObject );
			}
		}
		
		if (blinkTween != null)
		{
			blinkTween.Stop();
			blinkTween.Release();
			blinkTween = null;
		}
	}
}
