/*
 * Runs a lane unit's per-frame behaviour as a state machine over UNIT_LOGIC_STATE, driven by
 * Update, by Unity animation events and by delayed Invoke or iTween callbacks. A unit moves until
 * the closest enemy is within horizontal attack range. It then attacks, deals damage or spawns a
 * missile when the animation event fires, and idles for the attack-speed interval before moving
 * again. Damage that drops HP below half stuns and knocks the unit back, and reaching zero kills
 * it. Freeze, slow and invincible effects are tracked as bits in currentMagicStateBitArray_ and
 * cleared by timed Invoke calls, which are looked up by method name, so those names must not
 * change.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using ES2Internal;
using UnityEngine;
using PathologicalGames;

public class MoveableUnit : Unit
{

    /// <summary>
    /// Logic states of the unit. SetState runs the entry actions for each state, and Update runs
    /// its per-frame checks.
    /// </summary>
    public enum UNIT_LOGIC_STATE
    {
        MOVE,
        IDLE,
        STUN,
        ATTACK,
        DIE,
        IDLE_REPEAT,
		NOTHING
    }

    /// <summary>
    /// Current logic state. It is written only through SetState, which leaves it unchanged in
    /// exhibition mode.
    /// </summary>
    public UNIT_LOGIC_STATE state_;
    
    [SerializeField]
    private float curTime;

	[HideInInspector]
	public TweenAnimationController tweenAnimationController_;

    [HeaderAttribute("Missile Settings")]
    public int missileId = -1;

    [SerializeField]
    private int num_missiles_to_shoot;
    private Transform attackPointTransform;
	private Transform runEffectPointTransform;
	private Transform animationPointTransform;
	private Transform footCenterPointTransform;

    [HideInInspector]
    public Transform centerPointTranform;

    private bool isPaused;

    /// <summary>
    /// Stays false until OnUnitSetting finishes, and Update does nothing until then, because the
    /// references and HP it uses are set up there.
    /// </summary>
    private bool bSettingComplete;
    [SerializeField]
    private UnitEffect unitEffects;

	private UISlider hpSlider;
	private GameObject hpPos;

    /// <summary>
    /// InitReferences must run first, because every later step goes through the unitController_ it
    /// assigns. The magic-state BitArray holds one bit per UNIT_MAGIC_STATE index and is allocated
    /// only once, so a reused unit keeps its bits. HP is refilled from unitInfo_, and entering MOVE
    /// picks the run animation.
    /// </summary>
    public override void OnUnitSetting()
    {
        InitReferences();
        originalColor = Color.white;
        if (currentMagicStateBitArray_ == null)
        {
            currentMagicStateBitArray_ = new BitArray(3, false);
        }

        curTime = 0f;
        this.maxHp_ = unitInfo_.GetHP();
        this.hp_ = maxHp_;
        this.unitController_.Reset();
        this.unitController_.SetSpeedMove ((float)unitInfo_.GetMoveSpeed());
        this.SetState(UNIT_LOGIC_STATE.MOVE);		
		// A child named "shadow" is optional; when present, its sprite is moved to sorting order
		// 0.
		if (unitController_.transform.FindChild("shadow") != null)
		{
			unitController_.transform.FindChild("shadow").GetComponent<SpriteRenderer>().sortingOrder = 0;
		}
        isPaused = false;
        bSettingComplete = true;
    }

    /// <summary>
    /// Each lookup is by child name anywhere under this object. A missing "Animation" child makes
    /// the GetComponent call throw, and the other transforms are used later without null checks in
    /// some paths.
    /// </summary>
    private void InitReferences()
    {
        animationPointTransform = MomoUtil.GetChildTransformResursive(gameObject, "Animation");
        attackPointTransform = MomoUtil.GetChildTransformResursive(gameObject, "attackpoint");
		runEffectPointTransform = MomoUtil.GetChildTransformResursive(gameObject, "runEffectPoint");
        footCenterPointTransform = MomoUtil.GetChildTransformResursive(gameObject, "footCenterPoint");
        centerPointTranform = MomoUtil.GetChildTransformResursive(gameObject, "centerAnimation");
        unitController_ = animationPointTransform.GetComponent<AnimationController>();
    }

    /// <summary>
    /// A currenthp of 0 means "start full": SetHp(200) gives 200/200, and SetHp(200, 80) gives
    /// 80/200.
    /// </summary>
    public override void SetHp(int hp, int currenthp = 0)
    {
        this.maxHp_ = hp;
		
		if (currenthp == 0)
        {
			this.hp_ = maxHp_;
		}
		else
		{
			this.hp_ = currenthp;
		}

    }

    public override void OnStart()
    {
		// The tween controller sits on the same object as the animation controller, so this needs
		// unitController_ from OnUnitSetting to be set already.
		tweenAnimationController_ = unitController_.GetComponent<TweenAnimationController>();
    }

	public UnitEffect GetUnitEffect()
	{
		return unitEffects;
	}

    /// <summary>
    /// The guards run in this order: not yet set up, dead, paused, then temporarily paused. While
    /// tempPause is set, IDLE is re-entered every frame, which keeps curTime at zero, so the unit
    /// cannot count toward its next move.
    /// </summary>
    void Update()
    {
        if (!bSettingComplete) 
            return;

        if (IsDie())
        {
            return;
        }

        if (isPaused)
        {
            return;
        }

        if (tempPause)
        {
            SetState(UNIT_LOGIC_STATE.IDLE);
            return;
        }

       // DEBUG, KEYBOARD INPUT
        if (Input.GetKeyDown(KeyCode.D))
        {
            ForceState(UNIT_LOGIC_STATE.STUN);
        }

        switch (state_)
        {
            case UNIT_LOGIC_STATE.MOVE:
                curTime += Time.deltaTime;

                // MOVE only leaves for ATTACK when the unit is past its own tower and an enemy is
                // within range. A zero x velocity re-enters MOVE, which reselects the run
                // animation and resets curTime.
                if (CheckValidMyPosition() && CheckEnemyInMySight())
                {
                    SetState(UNIT_LOGIC_STATE.ATTACK);
                }
                else if (rigidbody2D.velocity.x == 0)
                {
                    SetState(UNIT_LOGIC_STATE.MOVE);
                }

                break;

            // ATTACK has no exit here. OnAnimationAttackEndEvent moves the unit to IDLE when the
            // attack animation finishes.
            case UNIT_LOGIC_STATE.ATTACK:

                if (currentMagicStateBitArray_[(int)UNIT_MAGIC_STATE.SLOW])
                {
                    curTime += Time.deltaTime * unitController_.slowRate;
                }
                else
                {
                    curTime += Time.deltaTime;
                }

                break;

            // IDLE is the attack cooldown. With an attack speed of 1.5, the unit moves again once
            // more than 1.5 seconds have built up. Under SLOW, the time builds up at slowRate per
            // second, so the wait grows for rates below 1.
            case UNIT_LOGIC_STATE.IDLE:

                if (currentMagicStateBitArray_[(int)UNIT_MAGIC_STATE.SLOW])
                {
                    curTime += Time.deltaTime * unitController_.slowRate;
                }
                else
                {
                    curTime += Time.deltaTime;
                }

                if (curTime > unitInfo_.GetAttackSpeed())
                {
                    SetState(UNIT_LOGIC_STATE.MOVE);
                }

                break;

            case UNIT_LOGIC_STATE.STUN:

                if (curTime > unitInfo_.GetStunTime())
                {
                    InvokeStunEnd();
                }

                break;
        }
    }

    /// <summary>
    /// Returns false when the unit is behind its own tower relative to the enemy tower. With the
    /// own tower at x=0 and the enemy tower at x=10, a unit at x=-1 fails and one at x=0 or more
    /// passes; the mirrored test applies when the own tower is on the right.
    /// </summary>
    private bool CheckValidMyPosition()
    {
        Vector3 towerPosition = myteamManager_.GetTowerUnit().GetPosition();
        Vector3 anotherTowerPosition = Singleton<GameManager>.Instance.GetAnotherUnitManager(myteamManager_).GetTowerUnit().GetPosition();
        if (towerPosition.x < anotherTowerPosition.x)
        {
            if (towerPosition.x > GetPosition().x)
                return false;
        }
        else
        {
            if (towerPosition.x < GetPosition().x)
                return false;
        }
        return true;
    }

    /// <summary>
    /// In exhibition mode this returns before state_ changes, so no state transition or animation
    /// change happens at all.
    /// </summary>
    private void SetState(UNIT_LOGIC_STATE changeState)
    {
        if (bExhibitionMode)
        {
            return;
        }

        state_ = changeState;

        switch (state_)
        {
            case UNIT_LOGIC_STATE.MOVE:

                // With a target already in range, the run animation is not restarted, and Update
                // switches to ATTACK on the next frame.
                if (CheckEnemyInMySight() && CheckValidMyPosition())
                {

                }
                else
                {
                    if (!IsFrozenState())
                        unitController_.SelectAnimation(AnimationController.AnimationCharacter.run);

                }

                curTime = 0f;
                break;

            case UNIT_LOGIC_STATE.ATTACK:
                Attack();

                break;

            case UNIT_LOGIC_STATE.IDLE:
                if (!IsFrozenState())
                    unitController_.SelectAnimation(AnimationController.AnimationCharacter.idle);
                curTime = 0f;
                break;

            // While frozen, STUN changes only the state and timer. The knockback and stun effect
            // also need the controller's freezeActivated flag to be clear. Stun recovery comes
            // from OnKnockbackEnd, which is reached only through that knockback.
            case UNIT_LOGIC_STATE.STUN:
                if (!IsFrozenState())
                {
                    if (tweenAnimationController_ != null)
                    {
                        tweenAnimationController_.StopAnimation();
                    }
                    if (!unitController_.freezeActivated)
                    {
                        ShowStunEffect();
                        FallDownAnimation();
                    }
                }
                curTime = 0f;
                break;

            case UNIT_LOGIC_STATE.DIE:
                if (tweenAnimationController_ != null)
                {
                    tweenAnimationController_.StopAnimation();
                }
                DieUnit();
                break;

            // IDLE_REPEAT stops any running iTween on this object and leaves curTime untouched.
            // Update has no case for it, so the unit stays there until something else calls
            // SetState.
            case UNIT_LOGIC_STATE.IDLE_REPEAT:
                iTween.Stop(gameObject);
                if (!IsFrozenState())
                    unitController_.SelectAnimation(AnimationController.AnimationCharacter.idle);                
                break;

        }
    }

    private void ShowStunEffect()
    {
        // The stun effect is spawned only for units where isRanger() is true, centred on the
        // centerAnimation child.
        if (isRanger())
        {
            GetEffect(unitEffects.stunEffectId_, centerPointTranform.position, this, this, EffectBase.PositionEffect.IN_FRONT_OF, 1.0f);
        }        
    }

    public void ForceState(UNIT_LOGIC_STATE state)
    {
        SetState(state);
    }

    /// <summary>
    /// The death slide moves the unit along x by Vector3.left times the integer value of direction
    /// over 0.2 seconds. Snapping transform.position to GetPosition() first gives the tween a
    /// defined starting point.
    /// </summary>
    public void DieUnit()
    {
        unitController_.SelectAnimation(AnimationController.AnimationCharacter.death);
        transform.position = GetPosition();
        iTween.MoveTo(gameObject, iTween.Hash(
            "position", GetPosition() + (int)direction * Vector3.left,
            "time", 0.2f,
            "easetype", iTween.EaseType.easeOutExpo));        
    }

    /// <summary>
    /// The knockback moves the unit along x by the fall-down distance times the integer value of
    /// direction. iTween calls "OnKnockbackEnd" by name when the move completes, and that call
    /// starts the stun timer.
    /// </summary>
    public void FallDownAnimation()
    {
        float fallDownDistance = (float)unitInfo_.GetFalldownDistance();
        unitController_.SelectAnimation(AnimationController.AnimationCharacter.hurt);
        transform.position = GetPosition();
        iTween.MoveTo(gameObject, iTween.Hash(
            "position", GetPosition() + (int)direction * Vector3.left * fallDownDistance,
            "time", 0.2f,
            "oncomplete", "OnKnockbackEnd",
            "easetype", iTween.EaseType.easeOutExpo));
    }

    /// <summary>
    /// The stun lasts GetStunTime seconds after the knockback lands, not after the hit, so the
    /// total downtime is 0.2 seconds plus the stun time.
    /// </summary>
    void OnKnockbackEnd()
    {
        unitController_.SelectAnimation(AnimationController.AnimationCharacter.idle);
        Invoke("InvokeStunEnd", (float)unitInfo_.GetStunTime());
    }

    void InvokeStunEnd()
    {
        SetState(UNIT_LOGIC_STATE.MOVE);
    }

    /// <summary>
    /// Only the enemy manager's closest unit is tested: true when its horizontal distance is at
    /// most the attack range. With a range of 3 and a distance of 2.5 the check passes, and with a
    /// distance of 3.2 it fails.
    /// </summary>
    private bool CheckEnemyInMySight()
    {
        //--------------------------------
        // Check Enemy In My Sight
        //--------------------------------
        if (unitInfo_ == null){
            return false;
        }

        if (Singleton<GameManager>.Instance.GetAnotherUnitManager(myteamManager_).GetCurrentUnitCount() <= 0){
            return false;
        }

        if (Singleton<GameManager>.Instance.GetAnotherUnitManager(myteamManager_).GetClosestUnit() == null){
            return false;
        }

        if (unitInfo_.GetAttackRange() >= MomoUtil.GetDistanceHorizon(transform.position, Singleton<GameManager>.Instance.GetAnotherUnitManager(myteamManager_).GetClosestUnit().GetPosition()))
        {
            return true;
        }
        
        return false;
    }

    /// <summary>
    /// CancelInvoke with no argument drops every pending Invoke on this behaviour, so stun end,
    /// freeze, slow and invincible resets and colour restores scheduled before death never run.
    /// </summary>
    protected override void Die()
    {
		if ( hpSlider != null )
		{
			hpSlider.gameObject.SetActive (false);
		}
		
        SetState(UNIT_LOGIC_STATE.DIE);
        CancelInvoke();
    }

    /// <summary>
    /// The target is fixed here, when the attack starts. OnAnimationAttackEvent later hits this
    /// stored unit even if a different enemy has become the closest.
    /// </summary>
    public override void Attack()
    {
        Singleton<UnitSoundPlayer>.Instance.Play(unitId, UnitSoundPlayer.ActionID.ATTACK);
		currentTargetUnit_ = Singleton<GameManager>.Instance.GetAnotherUnitManager(myteamManager_).GetClosestUnit();
        unitController_.SelectAnimation(AnimationController.AnimationCharacter.attack);
		if(tweenAnimationController_ != null)
		{
			tweenAnimationController_.targetUnit = currentTargetUnit_;
		}
    }

    /// <summary>
    /// Hits on a unit that is dead, has damage disabled, or arrives while the game is not playing
    /// are ignored entirely. They cause no HP change and no flash.
    /// </summary>
    public override void Damage(int atkDamage)
    {
        int atk = atkDamage;

        if (hp_ <= 0) return;
        if (bNodamage_) return;
        if (!Singleton<GameManager>.Instance.IsGamePlaying()) return;

        int prev_hp = hp_;

        hp_ -= atk;

        // HP is clamped at 0, so the bar and labels never show a negative value.
        if (hp_ < 0)
            hp_ = 0;

		if ( hpSlider != null )
		{
			hpSlider.value = (float)hp_ / (float)maxHp_;
			Transform current_btf = hpSlider.transform.FindChild("current");
            if (current_btf != null)
	            current_btf.GetComponent<UILabel>().text = string.Format("{0:N0}", hp_);
            Transform max_btf = hpSlider.transform.FindChild("max");
            if (max_btf != null)
	            max_btf.GetComponent<UILabel>().text = string.Format("/{0:N0}", maxHp_);
		}

        if (hp_ <= 0)
        {
            Die();
            Singleton<UnitSoundPlayer>.Instance.Play(unitInfo_.unit_id, UnitSoundPlayer.ActionID.STUN);
        }
        else
        {
            // Stun triggers only on the hit that crosses half HP. With maxHp 100, going from 60 to
            // 45 or from 50 to 49 stuns, but a later hit from 45 to 30 does not, since prev_hp is
            // already below 50.
            bool is_half = prev_hp >= (int)(maxHp_ * 0.5f) && hp_ < (int)(maxHp_ * 0.5f);

            if (is_half)
            {
                SetState(UNIT_LOGIC_STATE.STUN);
                Singleton<UnitSoundPlayer>.Instance.Play(unitInfo_.unit_id, UnitSoundPlayer.ActionID.STUN);
            }
        }

        // The red flash is undone by InvokeResetDamageColor after DAMAGE_FLASH_TIME, and null
        // renderers are skipped.
        foreach (SpriteRenderer spriteRenderer in spriteRendererList)
        {
            if (spriteRenderer == null) continue;
            spriteRenderer.color = Color.red;
            Invoke("InvokeResetDamageColor", DAMAGE_FLASH_TIME);
        }
    }

    /// <summary>
    /// When the flash ends, a frozen unit gets the pale freeze tint back instead of its original
    /// colour, so the flash does not hide the freeze.
    /// </summary>
    private void InvokeResetDamageColor()
    {
        if (IsFrozenState())
        {
            foreach (SpriteRenderer spriteRenderer in spriteRendererList)
            {
                spriteRenderer.color = new Color(200f/255, 230f/255, 1f, 0.9f);
            }
        }
        else
        {
            foreach (SpriteRenderer spriteRenderer in spriteRendererList)
            {
                spriteRenderer.color = originalColor;
            }
        }
    }

    public override void Move()
    {

    }

    public override bool isTower()
    {
        return false;
    }

    /// <summary>
    /// This is called with a falling alpha, and the unit is returned to its team manager only when
    /// alpha is exactly 0f.
    /// </summary>
    void OnFadeOutUpdate(float alpha)
    {
        foreach (SpriteRenderer spriteRenderer in spriteRendererList)
        {
            spriteRenderer.color = new Color(1f, 1f, 1f, alpha);
        }
        if (alpha == 0f)
        {
            myteamManager_.ReleaseUnit(this);
        }
    }

    /// <summary>
    /// Attack Motion 발동시점에 총알 날림 (UnitSimple_n 스키마 참고)
    /// </summary>
    public void OnAnimationAttackEvent()
    {
        // In exhibition mode the event does nothing. Melee units show their hit effect before the
        // target check, and ShowMeleeEffectHit itself returns when no target is stored.
        if (bExhibitionMode)
        {
            return;
        }
        if(missileId == -1){
            ShowMeleeEffectHit();
        }

        if ((currentTargetUnit_ == null) || IsDie() || currentTargetUnit_.IsDie())
        {
            return;
        }

        if (missileId != -1)
        {
            Vector3 spawnPosition = transform.position;
            if (attackPointTransform != null)
                spawnPosition = attackPointTransform.position;

            // Missiles come from the "OtherPool" pool, start at the attack point when one exists
            // and otherwise at the unit's position, and take the unit's sorting layer and order so
            // they draw at the same depth.
            Transform missileTransform = PoolManager.Pools["OtherPool"].Spawn(Singleton<PrefabManager>.Instance.GetMissilePrefab(missileId), spawnPosition, Quaternion.identity);
            missileTransform.transform.position = spawnPosition;
            SpriteRenderer spRender = missileTransform.gameObject.transform.FindChild ("animation").GetComponent<SpriteRenderer> ();
            spRender.sortingLayerName = GetSpriteSortingLayerName();
            spRender.sortingOrder = GetSpriteSortingOrder ();

            if (num_missiles_to_shoot == 0) {
                num_missiles_to_shoot = 1;
            }
            Missile shotMissile = missileTransform.GetComponent<Missile>();
            shotMissile.sizeEffect = unitEffects.size;
            shotMissile.num_missiles_to_shoot = num_missiles_to_shoot;
            shotMissile.off_position_attack = unitEffects.off_hit_position;
            shotMissile.applyColorParticleSystem = unitEffects.applyColorParticleSystem;
            shotMissile.colorParticleSystem = unitEffects.colorParticleSystem;

            // Damage, range, splash and critical effect are handed to the missile, so for ranged
            // units the hit is resolved by Missile and not here.
            shotMissile.InitMissile(this,unitId, myteamManager_, unitInfo_.GetAttackPower(), gameObject.transform.localScale.x, (float)unitInfo_.GetAttackRange(), (float)unitInfo_.GetSplashRange(), unitEffects.criticalEffectId_, false);
        }
        else    // melee attack
        {
            Singleton<UnitSoundPlayer>.Instance.Play(unitId, UnitSoundPlayer.ActionID.ATTACK_HIT);

            if (unitInfo_.GetSplashRange() == 0)
            {
                // Random.Range(0, 100) gives an integer from 0 to 99, so a critical-hit value of
                // 25 crits on 25 of the 100 outcomes. A crit deals double the attack power.
                int random = UnityEngine.Random.Range(0, 100);
                if (random < unitInfo_.GetCriticalHit())
                {
                    ShowCriticalEffect();
                    currentTargetUnit_.Damage(unitInfo_.GetAttackPower() * 2);
                    Singleton<UnitSoundPlayer>.Instance.Play(unitInfo_.unit_id, UnitSoundPlayer.ActionID.CRITICAL);
                }
                else
                {
                    currentTargetUnit_.Damage(unitInfo_.GetAttackPower());
                }
            }
            else
            {
                UnitManager anotherUnitManager = Singleton<GameManager>.Instance.GetAnotherUnitManager(myteamManager_);
                // Splash distance is measured from the target to each enemy, and each unit in
                // range rolls its own crit. The loop stops at the first unit outside the range, so
                // which units are hit depends on the order GetUnitList returns.
                foreach (Unit unit in anotherUnitManager.GetUnitList())
                {
                    if (MomoUtil.GetDistanceHorizon(currentTargetUnit_.transform.position, unit.transform.position) < unitInfo_.GetSplashRange())
                    {
                        int random = UnityEngine.Random.Range(0, 100);
                        if (random < unitInfo_.GetCriticalHit())
                        {
                            ShowCriticalEffect();
                            unit.Damage(unitInfo_.GetAttackPower() * 2);
                            Singleton<UnitSoundPlayer>.Instance.Play(unitInfo_.unit_id, UnitSoundPlayer.ActionID.CRITICAL);
                        }
                        else
                        {
                            unit.Damage(unitInfo_.GetAttackPower());
                        }
                    }
                    else
                    {
                        break;
                    }
                }
            }

        }
    }
    /// <summary>
    /// Called by the animation event at the end of the attack clip. It starts the IDLE cooldown
    /// unless the unit is dead or in IDLE_REPEAT.
    /// </summary>
    void OnAnimationAttackEndEvent()
    {
        if (bExhibitionMode)
        {
            return;
        }

        if (state_ != UNIT_LOGIC_STATE.IDLE_REPEAT && state_ != UNIT_LOGIC_STATE.DIE)
        {
            SetState(UNIT_LOGIC_STATE.IDLE);
        }
    }

    /// <summary>
    /// Clearing currentTargetUnit_ makes any later attack event during the freeze return before
    /// dealing damage.
    /// </summary>
    private void SetFreezeState(float time)
    {
        foreach (SpriteRenderer spriteRenderer in spriteRendererList)
        {
            spriteRenderer.color = new Color(200f/255f, 230f/255f, 1f, 0.9f);
        }
        currentTargetUnit_ = null;
        Invoke("InvokeResetFreeze", time);
    }

    /// <summary>
    /// The magic bit is set before the switch, so the INVINCIBLE case can check which other effects
    /// are active. Each effect schedules its own reset by name after time seconds.
    /// </summary>
    protected override void OnChangeMagicStage(UNIT_MAGIC_STATE state, float time)
    {
        currentMagicStateBitArray_.Set((int)state, true);
        switch (state)
        {
            case UNIT_MAGIC_STATE.FREEZE:
                unitController_.Freeze();
                SetFreezeState(time);
                break;
            case UNIT_MAGIC_STATE.SLOW:
                unitController_.Slow();
                // The blink is added only for slows of 2 seconds or less, and it always runs for 2
                // seconds with a 0.3 interval.
                if (!IsDie() && time <= 2.0f)
                {
                    BlinkEffect(2.0f,0.3f);
                }
                Invoke("InvokeResetSlow",time);
                break;
            case UNIT_MAGIC_STATE.INVINCIBLE:
                bNodamage_ = true;
                CreateShieldInvencible(GetSpriteRenderer());
                // Invincibility ends any active freeze or slow at once: their pending resets are
                // cancelled and then run immediately.
                if (currentMagicStateBitArray_[(int)UNIT_MAGIC_STATE.FREEZE])
                {
                    this.CancelInvoke("InvokeResetFreeze");
                    InvokeResetFreeze();
                }
                if (currentMagicStateBitArray_[(int)UNIT_MAGIC_STATE.SLOW])
                {
                    this.CancelInvoke("InvokeResetSlow");
                    InvokeResetSlow();
                }
                Invoke("InvokeResetInvincible", time);
                break;
        }
    }

    /// <summary>
    /// Gives the same result as IsFrozenState; a null bit array counts as not frozen.
    /// </summary>
    public bool IsFreezeState()
    {
        if(currentMagicStateBitArray_ == null)
            return false;
        return currentMagicStateBitArray_[(int)UNIT_MAGIC_STATE.FREEZE];
    }


    private void InvokeResetInvincible()
    {
        if(currentMagicStateBitArray_ == null)
            return;
        // The original colour is restored only when the unit is not frozen, so an active freeze
        // keeps its tint.
        if (!currentMagicStateBitArray_[(int)UNIT_MAGIC_STATE.FREEZE])
        {
            foreach (SpriteRenderer spriteRenderer in spriteRendererList)
            {
                spriteRenderer.color = originalColor;
            }
        }
        // The shield is found by its instantiated clone name, so renaming the shield prefab would
        // stop it being removed.
        Transform temptr = MomoUtil.GetChildTransformResursive(gameObject, "Invencible_shield(Clone)");
        if (temptr != null)
        {
            MomoUtil.GetChildTransformResursive(gameObject, "Invencible_shield(Clone)").GetComponent<InvencibleShieldController>().DeleteSystem();
        }
        bNodamage_ = false;
    }

    private void InvokeResetFreeze()
    {
        if (currentMagicStateBitArray_ == null) return;
    
        foreach (SpriteRenderer spriteRenderer in spriteRendererList)
        {
            spriteRenderer.color = originalColor;
        }
        unitController_.FreezeReset();
        currentMagicStateBitArray_[(int)UNIT_MAGIC_STATE.FREEZE] = false;
        // A unit unfrozen while alive always resumes in MOVE, whatever state it was in before the
        // freeze.
        if (!IsDie())
        {
            SetState(UNIT_LOGIC_STATE.MOVE);
        }
    }

    public void ResetTornado()
    {
    }

    private void InvokeResetSlow()
    {
        if (currentMagicStateBitArray_ == null) return;
        unitController_.SlowReset();
        currentMagicStateBitArray_[(int)UNIT_MAGIC_STATE.SLOW] = false;
    }

    /// <summary>
    /// Targets come from the game manager's enemyUnitManager_ field, not from
    /// GetAnotherUnitManager. Every listed unit closer than lenghtAttack on x takes one normal hit,
    /// with no crit roll.
    /// </summary>
    public void AttackArea(float lenghtAttack)
    {
        List<Unit> listUnitInUnitManager = Singleton<GameManager>.Instance.enemyUnitManager_.GetUnitList();
        float distance = 0;

        for (int i = 0; i < listUnitInUnitManager.Count; ++i)
        {
            distance = MomoUtil.GetDistanceHorizon(GetPosition(), listUnitInUnitManager[i].GetPosition());
            if (distance < lenghtAttack)
            {
                listUnitInUnitManager[i].Damage(unitInfo_.GetAttackPower());
            }
        }
    }

    private bool TurnTextEffect(int id_effect)
    {
        // Only effect id 10 is turned to face right after spawning.
        return id_effect == 10;
    }

    public void ShowMeleeEffectHit()
    {
		if (bExhibitionMode)
			return;
        if (currentTargetUnit_ == null)
            return;
        if (unitEffects.meleeHitEffectId_ > 0)
        {
            Vector3 showPosition;
            // The effect position comes from the hit_position_ setting. BODY_CENTER takes x from
            // the target's centerAnimation child and y and z from this unit's attack point, both
            // plus the configured offset.
            switch (unitEffects.hit_position_)
            {
                case HitPosition.ATTACK_POSITION:
                    showPosition = attackPointTransform.position;
                    break;
                case HitPosition.BODY_CENTER:
                    Vector3 currentTargetUnit_pos = MomoUtil.GetChildTransformResursive(currentTargetUnit_.gameObject,"centerAnimation").position;
                    showPosition = new Vector3(currentTargetUnit_pos.x + unitEffects.off_hit_position.x, attackPointTransform.position.y + unitEffects.off_hit_position.y, attackPointTransform.position.z);
                    break;
                case HitPosition.BODY_DOWN:
                    showPosition = currentTargetUnit_.transform.position;
                    break;
                default:
                    showPosition = MomoUtil.GetChildTransformResursive(currentTargetUnit_.gameObject,"centerAnimation").position;
                    break;
            }
            Transform meleeEffect = GetEffect(unitEffects.meleeHitEffectId_, showPosition,this,currentTargetUnit_, EffectBase.PositionEffect.IN_FRONT_OF, unitEffects.size);
            if (TurnTextEffect(unitEffects.meleeHitEffectId_))
            {
                if (meleeEffect.localScale.x < 0)
                {
                    // The scale is rebuilt with z forced to 1 while x is made positive.
                    meleeEffect.localScale = new Vector3(-meleeEffect.localScale.x,meleeEffect.localScale.y,1);
                }
            }
        }
        
        if (unitEffects.hasMelleHitInsideAnimation_)
        {
            Transform child = MomoUtil.GetChildTransformResursive(this.gameObject,"hit_effect");
            if (child == null)
            {
                return;
            }
            SpriteRenderer childsr = child.GetComponent<SpriteRenderer>();
            // Only the last character of each sorting layer name is parsed, so layer names must
            // end in a single digit or Int32.Parse throws. With this unit on a layer ending in 2
            // and the target on one ending in 3, the hit sprite moves to the target's layer, one
            // order above it.
            int this_layer = Int32.Parse(GetSpriteSortingLayerName().Substring(GetSpriteSortingLayerName().Length-1));
            int other_layer = Int32.Parse(currentTargetUnit_.GetSpriteSortingLayerName().Substring(currentTargetUnit_.GetSpriteSortingLayerName().Length-1));
            if (other_layer > this_layer)
            {
                childsr.sortingLayerName = currentTargetUnit_.GetSpriteSortingLayerName();
                childsr.sortingOrder = currentTargetUnit_.GetSpriteSortingOrder() + 1;
            }
            else if (other_layer == this_layer)
            {
                // On the same layer, the hit sprite goes one order above whichever of the two
                // units is higher. If the target's layer is lower, the sprite keeps its current
                // settings.
                childsr.sortingOrder = Mathf.Max(GetSpriteSortingOrder(),currentTargetUnit_.GetSpriteSortingOrder()) + 1;
            }
        }


    }

    /// <summary>
    /// Works like the melee hit positioning but falls back to the target's own position or centre
    /// when this unit has no attack point. The effect is always spawned at size 1.
    /// </summary>
    private void ShowCriticalEffect()
    {
        Vector3 showPosition = currentTargetUnit_.transform.position;
        switch (unitEffects.hit_position_)
        {
            case HitPosition.ATTACK_POSITION:
                if (attackPointTransform == null)
                {
                    showPosition = currentTargetUnit_.transform.position;
                }
                else
                {
                    showPosition = attackPointTransform.position;
                }
                break;
            case HitPosition.BODY_CENTER:
                Vector3 currentTargetUnit_pos = MomoUtil.GetChildTransformResursive(currentTargetUnit_.gameObject,"centerAnimation").position;
                if (attackPointTransform == null)
                {
                    showPosition = currentTargetUnit_pos;
                }
                else
                {
                    showPosition = new Vector3(currentTargetUnit_pos.x + unitEffects.off_hit_position.x, attackPointTransform.position.y + unitEffects.off_hit_position.y, attackPointTransform.position.z);
                }
                
                break;
            case HitPosition.BODY_DOWN:
                showPosition = currentTargetUnit_.transform.position;
                break;
            default:
                showPosition = MomoUtil.GetChildTransformResursive(currentTargetUnit_.gameObject,"centerAnimation").position;
                break;
        }
        Transform criticalEffect = GetEffect(unitEffects.criticalEffectId_, showPosition,this,currentTargetUnit_, EffectBase.PositionEffect.IN_FRONT_OF, 1);
    }

    private Transform GetEffect(int effect_id, Vector3 showPosition, Unit myunit, Unit enemyunit, EffectBase.PositionEffect positionEffect, float size)
    {
        Transform prefab = Singleton<PrefabManager>.Instance.GetEffectPrefab(effect_id);

        // Effects are spawned at the origin with the prefab's rotation, then moved to showPosition
        // after the scale is set.
        Transform effectTransform = PathologicalGames.PoolManager.Pools["OtherPool"].Spawn(prefab,Vector3.zero,prefab.transform.rotation);
        if (effectTransform.GetComponent<EffectParticle>() != null)
        {
            effectTransform.GetComponent<EffectParticle>().applyColorParticleSystem = unitEffects.applyColorParticleSystem;
            effectTransform.GetComponent<EffectParticle>().colorParticleSystem = unitEffects.colorParticleSystem;
        }
        // Only sprite-based effects are mirrored to the unit's facing; particle-only effects keep
        // the prefab scale.
        if (effectTransform.GetComponent<SpriteRenderer>() != null || effectTransform.GetComponentInChildren<SpriteRenderer>() != null)
        {
            effectTransform.localScale = CheckDirection(effectTransform.localScale);
        }
        effectTransform.position = showPosition;
        effectTransform.GetComponent<EffectBase>().sizeEffect = size;
        effectTransform.GetComponent<EffectBase>().positionEffect = positionEffect;
        // The layer setup receives both units, and the run effect passes null as the enemy.
        effectTransform.GetComponent<EffectBase>().SetUpLayersEffect(myunit,enemyunit);
        return effectTransform;
    }

    /// <summary>
    /// The effect's x scale is flipped when its sign differs from this unit's. With a unit scale of
    /// -1 and an effect scale of 1, the result is -1; matching signs, or a zero x on either side,
    /// return it unchanged.
    /// </summary>
    private Vector3 CheckDirection(Vector3 effectScale)
    {
        if ((transform.localScale.x < 0 && effectScale.x > 0) ||
            (transform.localScale.x > 0 && effectScale.x < 0))
        {
            return new Vector3(-effectScale.x, effectScale.y, effectScale.z);
        }
        return effectScale;
    }

	/// <summary>
	/// With no bar passed in, an "hpPos" anchor is created at the foot-centre point and a gauge is
	/// spawned on it; a bar that is passed in is reused and shown again. Either way, the value and
	/// labels are refreshed from the current HP.
	/// </summary>
	public override void ShowHPBar(UISlider bar = null)
    {
		hpSlider = bar;
		if ( hpSlider == null )
		{
			hpPos = new GameObject("hpPos");
			hpPos.transform.parent = transform;
			hpPos.transform.localScale = Vector3.one;
			Vector3 pos = this.footCenterPointTransform.transform.localPosition;

            hpPos.transform.localPosition = pos; 

			GameObject obj = Singleton<UISpawnManager>.Instance.GuageBarSpawn( hpPos ) as GameObject;
			hpSlider = obj.GetComponent<UISlider>();
		} else {
			hpSlider.gameObject.SetActive(true);
		}
		
		hpSlider.value = (float)hp_ / (float)maxHp_;
		Transform current_btf = hpSlider.transform.FindChild("current");
        if (current_btf != null)
            current_btf.GetComponent<UILabel>().text = string.Format("{0:N0}", hp_);
        Transform max_btf = hpSlider.transform.FindChild("max");
        if (max_btf != null)
            max_btf.GetComponent<UILabel>().text = string.Format("/{0:N0}", maxHp_);
    }
    public override void HideHPBar()
    {
		if ( hpSlider == null )	return;
		
		hpSlider.gameObject.SetActive(false);
    }
    /// <summary>
    /// The unit's move speed is applied again through SetBuff.
    /// </summary>
    public override void UnitStatusApply()
    {
        unitController_.SetBuff((float)unitInfo_.GetMoveSpeed());                
    }

	public void ShowRunEffect ()
	{
        // A negative run effect id disables the run effect, and it is also skipped when
        // "OtherPool" is not registered or in exhibition mode.
        if ((PoolManager.Pools.ContainsKey ("OtherPool") == false) 
            || unitEffects.runEffectId_ < 0 
	        || bExhibitionMode)
			return;

        // An unset id of 0 defaults to 14, and that value is written back, so GetEffectIdList
        // reports 14 afterwards.
        if (unitEffects.runEffectId_ == 0)
            unitEffects.runEffectId_ = 14;

        GetEffect(unitEffects.runEffectId_, runEffectPointTransform.position,this, null, EffectBase.PositionEffect.BEHIND,unitEffects.runEffectSize);
	}
	

    /// <summary>
    /// True only when the bit array exists and the FREEZE bit is set.
    /// </summary>
    private bool IsFrozenState()
    {
        bool isFrozenState = true;
        if (currentMagicStateBitArray_ == null)
            return false;
        return currentMagicStateBitArray_[(int)UNIT_MAGIC_STATE.FREEZE] == isFrozenState;
    }

	
	public override UNIT_LOGIC_STATE GetState()
    {
        return state_;
    }

    /// <summary>
    /// Collects the melee, run and critical effect ids, skipping those equal to 0. Negative ids and
    /// repeated ids are kept.
    /// </summary>
    public override List<int> GetEffectIdList()
    {
        List<int> list = new List<int>();
        if (unitEffects.meleeHitEffectId_ != 0)
        {
            list.Add(unitEffects.meleeHitEffectId_);
        }
        if (unitEffects.runEffectId_ != 0)
        {
            list.Add(unitEffects.runEffectId_);
        }
        if (unitEffects.criticalEffectId_ != 0)
        {
            list.Add(unitEffects.criticalEffectId_);
        }
        return list;
    }


}
