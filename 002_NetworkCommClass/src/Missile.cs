/*
 * Base for pooled projectiles fired by a unit at the closest enemy. InitMissile stores the
 * attacker's data, picks the target, sets scale, sorting layer and facing, then either starts the
 * init effect or despawns the missile when the target is out of range. Starting plays the movement
 * animation and calls the InitMissilType hook for subclasses, which later call ShowEndEffect or
 * SelectTypeDamage on arrival. Damage goes to one target or to every enemy within splash range,
 * doubled on a critical roll, with towers optionally spared. Effects are spawned from and the
 * missile returned to the "OtherPool" pool.
 */
using UnityEngine;
using System.Collections.Generic;
using PathologicalGames;

public abstract class Missile:MonoBehaviour {

    //Each missile has aditional effects that we can config easily
     [HeaderAttribute("Missile Config")]
    [SerializeField] protected int missileId;

    
    [HeaderAttribute("Effect Config")]
	[SerializeField] protected bool hasInitEffect = false;
	/// <summary>
	/// Read only by GetEffectIdList; ShowEndEffect decides by idPrefabEndEffect alone.
	/// </summary>
	[SerializeField] protected bool hasEndEffect = false;

    private TypeDamage typeDamage;

    public Vector2 off_position_attack { get; set; }

    public bool applyColorParticleSystem { get; set; }
    public Color colorParticleSystem { get; set; }

    /// <summary>
    /// Damage per missile after splitting the attack across num_missiles_to_shoot.
    /// </summary>
    protected int atk_;
    /// <summary>
    /// Set once in InitMissile to the enemy manager's closest unit, so it does not change in
    /// flight.
    /// </summary>
    protected Unit targetUnit_;
    protected UnitManager myTeamManager_;
    protected float splashRange_;
    protected float rangeAttack_;
    protected Animator animator;
    protected float direction_;
    private float previousAnimationSpeed;
    private float previousRigidBodySpeed;
    private MoveableUnit moveableUnit_;
    /// <summary>
    /// Effect prefab id spawned on a critical hit.
    /// </summary>
    private int criticadIdEffect_;

    /// <summary>
    /// Applied to x and y in InitMissile.
    /// </summary>
    [SerializeField] private float upScale_ = 1.0f;
    [SerializeField] protected bool variableTime = true;
    [SerializeField] protected float arrivalTime = 0.5f;

    /// <summary>
    /// -1 means the effect comes from the missile's own animator; a value of 0 or more is an effect
    /// prefab id.
    /// </summary>
    [SerializeField] private int idPrefabInitEffect = -1;
    [SerializeField] private int idPrefabEndEffect = -1;

    [HideInInspector]public float sizeEffect = 1.0f;
    protected HitPosition hitPosition_;
    protected float scaleTime = 0.0f;

    /// <summary>
    /// Must be non-zero before InitMissile runs, since the attack is divided by it.
    /// </summary>
    [HideInInspector]public int num_missiles_to_shoot = 1;

    public bool startUpdate { get; set; }
    /// <summary>
    /// Unit info id used for the critical rate and sounds; -1 suppresses the attack-hit sound.
    /// </summary>
    private int parentUnitIndex_ = 1;
    private bool bDisableTowerAttack = false;

    protected enum TypeDamage{
        direct,
        splash,
    }

    void OnEnable(){
        animator = gameObject.GetComponent<Animator>();
    }

    public void InitMissile(MoveableUnit moveableUnit, int parentUnitIndex, UnitManager unitManager, int atk, float direction, float rangeAttack, float splashRange = 0f, int criticalIdEffect = 1, bool bdisableTowerAttack = false){
        criticadIdEffect_ = criticalIdEffect;
        // atk / num_missiles_to_shoot is integer division and truncates before rounding, e.g. 10
        // attack over 3 missiles gives 3 each.
        atk_ = Mathf.RoundToInt(atk / num_missiles_to_shoot);
        myTeamManager_ = unitManager;
        splashRange_ = splashRange;
        rangeAttack_ = rangeAttack;
        parentUnitIndex_ = parentUnitIndex;
        direction_ = direction;
        bDisableTowerAttack = bdisableTowerAttack;
        targetUnit_ = Singleton<GameManager>.Instance.GetAnotherUnitManager(myTeamManager_).GetClosestUnit();
        moveableUnit_ = moveableUnit;

        if(moveableUnit_ != null){
            hitPosition_ = moveableUnit_.GetUnitEffect().hit_position_;
        }

        gameObject.transform.localScale = new Vector3(upScale_, upScale_, 1.0f);

        // A splash range of exactly 0 selects single-target damage.
        if(splashRange_ == 0){
            typeDamage = TypeDamage.direct;
        }else{
            typeDamage = TypeDamage.splash;
        }

        if(moveableUnit_ != null){
            MomoUtil.SetChildsLayerOrder(gameObject, moveableUnit_.GetSpriteSortingOrder(), moveableUnit_.GetSpriteSortingLayerName());
        }

        CheckDirection(direction);

        if(IsInRange()){
            ShowInitEffect();
        }else{
            DespawnObject();
        }
    }
    
    //this default methods must only in missiles, have others tupe of logic
    protected virtual void InitMissilType(){
    }

    protected virtual void OnCompleteMovement(){
    }

    private void CallInitMissile(){
        animator.Play("movement");
        InitMissilType();
    }

    protected void SelectTypeDamage(){
        switch(typeDamage){
            case TypeDamage.direct:
                OnCompleteOneTarget();
            break;
            case TypeDamage.splash:
                OnCompleteSplash();
            break;
        }
    }

    /// <summary>
    /// With an init prefab the missile starts at once; with id -1 only the "initEffect" trigger is
    /// set and CallInitMissile is not called here. Ids below -1 log an error and the missile never
    /// starts.
    /// </summary>
    private void ShowInitEffect(){
        if(hasInitEffect){
            if(idPrefabInitEffect > -1){
                ShowEffectPrefab(idPrefabInitEffect);
                CallInitMissile();
            }else if(idPrefabInitEffect == -1){
                animator.SetTrigger("initEffect");
            }else{
                CLog.Log("Wrong end effect ID", CLog.LEVEL.ERROR);
            }
        }else{
            CallInitMissile();
        }
    }

    /// <summary>
    /// Rotation is cleared so the end effect is upright. With id -1 only the "endEffect" state
    /// plays, and neither damage nor despawn happens here.
    /// </summary>
    protected void ShowEndEffect(){
        gameObject.transform.rotation = Quaternion.Euler(Vector3.zero);

        if(idPrefabEndEffect == -1){
            animator.Play("endEffect");
        }else if(idPrefabEndEffect > -1){
            ShowEffectPrefab(idPrefabEndEffect);
            SelectTypeDamage();
            DespawnObject();
        }else{
            CLog.Log("Wrong end effect ID", CLog.LEVEL.ERROR);
        }
    }

    public void DespawnObject(){
        PoolManager.Pools["OtherPool"].Despawn(transform);
    }

    /// <summary>
    /// Random.Range(0, 100) yields 0..99, so a critical_hit of 25 gives a 25 in 100 chance of
    /// double damage. With tower attack disabled, towers take no damage at all.
    /// </summary>
    private void OnCompleteOneTarget(){
        UnitInfo unitInfo = Singleton<UnitInfoManager>.Instance.GetUnitInfo(parentUnitIndex_);
        int rate = Random.Range(0, 100);

        if(rate < unitInfo.critical_hit){
            ShowCriticalEffect();
            if(bDisableTowerAttack){
                if(!targetUnit_.isTower()){
                    targetUnit_.Damage(atk_ * 2);
                }
            }else{
                targetUnit_.Damage(atk_ * 2);
            }
            Singleton<UnitSoundPlayer>.Instance.Play(parentUnitIndex_, UnitSoundPlayer.ActionID.CRITICAL);
        }else if(bDisableTowerAttack){
            if(!targetUnit_.isTower()){
                targetUnit_.Damage(atk_);
            }
        }else{
            targetUnit_.Damage(atk_);
        }

        if(parentUnitIndex_ != -1){
            Singleton<UnitSoundPlayer>.Instance.Play(parentUnitIndex_, UnitSoundPlayer.ActionID.ATTACK_HIT);
        }
    }

    /// <summary>
    /// Checks enemies in list order and stops at the first one outside the horizontal splash range,
    /// so later units in the list are never hit. Each unit in range gets its own critical roll, and
    /// a missing unit info means no critical.
    /// </summary>
    private void OnCompleteSplash(){
        UnitManager enemyManager = Singleton<GameManager>.Instance.GetAnotherUnitManager(myTeamManager_);

        foreach(Unit unit in enemyManager.GetUnitList()){
            if(MomoUtil.GetDistanceHorizon(transform.position, unit.transform.position) < splashRange_){
                int rate = Random.Range(0, 100);
                UnitInfo unitInfo = Singleton<UnitInfoManager>.Instance.GetUnitInfo(parentUnitIndex_);

                if(unitInfo != null && rate < unitInfo.critical_hit){
                    ShowCriticalEffect();
                    if(bDisableTowerAttack){
                        if(!unit.isTower()){
                            unit.Damage(atk_ * 2);
                        }
                    }else{
                        unit.Damage(atk_ * 2);
                    }
                    Singleton<UnitSoundPlayer>.Instance.Play(parentUnitIndex_, UnitSoundPlayer.ActionID.CRITICAL);
                }else if(bDisableTowerAttack){
                    if(!unit.isTower()){
                        unit.Damage(atk_);
                    }
                }else{
                    unit.Damage(atk_);
                }
            }else{
                break;
            }
        }

        if(parentUnitIndex_ != -1){
            Singleton<UnitSoundPlayer>.Instance.Play(parentUnitIndex_, UnitSoundPlayer.ActionID.ATTACK_HIT);
        }
    }

    /// <summary>
    /// Flips the x scale sign to match the sign of direction; a direction of 0 leaves the scale
    /// unchanged.
    /// </summary>
    protected void CheckDirection(float direction){
        Transform myTransform = gameObject.transform;

        if(direction < 0 && myTransform.localScale.x > 0){
            myTransform.localScale = new Vector3(-myTransform.localScale.x, myTransform.localScale.y, myTransform.localScale.z);
        }else if(direction > 0 && myTransform.localScale.x < 0){
            myTransform.localScale = new Vector3(-myTransform.localScale.x, myTransform.localScale.y, myTransform.localScale.z);
        }
    }

    /// <summary>
    /// Draws the missile one sorting order above its target; towers are skipped.
    /// </summary>
    protected void UpdateLayerMissil(){
        if(!targetUnit_.isTower()){
            SpriteRenderer targetRenderer = targetUnit_.GetSpriteRenderer();
            MomoUtil.SetChildsLayerOrder(gameObject, targetRenderer.sortingOrder + 1, targetRenderer.sortingLayerName);
        }
    }

    private bool IsInRange(){
        if(targetUnit_.GetState() == MoveableUnit.UNIT_LOGIC_STATE.STUN){
            Debug.Log("esta stuneado el enemigo!!");
        }

        // With no attacker or a stunned target the range check is skipped and the missile always
        // fires.
        if(moveableUnit_ == null || targetUnit_.GetState() == MoveableUnit.UNIT_LOGIC_STATE.STUN){
            return true;
        }

        float distance = MomoUtil.GetDistanceHorizon(moveableUnit_.GetPosition(), targetUnit_.GetPosition());
        // Range is measured horizontally only; equal distance still counts as in range.
        if(rangeAttack_ >= distance){
            return true;
        }
        return false;
    }

    private void ShowEffectPrefab(int effectId){
        Transform effectPrefab = Singleton<PrefabManager>.Instance.GetEffectPrefab(effectId);
        Transform effect = PoolManager.Pools["OtherPool"].Spawn(effectPrefab, gameObject.transform.position, effectPrefab.transform.rotation);
        // The spawned effect is flipped to face the same way as the missile's direction.
        if((direction_ < 0 && effect.localScale.x > 0) || (direction_ > 0 && effect.localScale.x < 0)){
            effect.localScale = new Vector3(-effect.localScale.x, effect.localScale.y, effect.localScale.z);
        }

        EffectParticle effectParticle = effect.GetComponent<EffectParticle>();
        if(effectParticle != null){
            effectParticle.applyColorParticleSystem = applyColorParticleSystem;
            effectParticle.colorParticleSystem = colorParticleSystem;
        }

        // The spawned effect must carry an EffectBase, which is layered relative to the attacker
        // and target.
        EffectBase effectBase = effect.GetComponent<EffectBase>();
        effectBase.sizeEffect = sizeEffect;
        effectBase.positionEffect = EffectBase.PositionEffect.IN_FRONT_OF;
        effectBase.SetUpLayersEffect(moveableUnit_, targetUnit_);
    }

    /// <summary>
    /// Lists only prefab-based effect ids, leaving out animator-driven ones (-1) and disabled ones.
    /// </summary>
    public List<int> GetEffectIdList(){
        List<int> effectIdList = new List<int>();

        if(hasInitEffect && idPrefabInitEffect != -1){
            effectIdList.Add(idPrefabInitEffect);
        }
        if(hasEndEffect && idPrefabEndEffect != -1){
            effectIdList.Add(idPrefabEndEffect);
        }
        return effectIdList;
    }

    private void ShowCriticalEffect(){
        if(targetUnit_ == null){
            return;
        }

        Vector3 effectPosition = transform.position;

        // Any hit position other than BODY_DOWN uses the target's "centerAnimation" child
        // transform.
        switch(hitPosition_){
            case HitPosition.BODY_CENTER:
                effectPosition = MomoUtil.GetChildTransformResursive(targetUnit_.gameObject, "centerAnimation").position;
            break;
            case HitPosition.BODY_DOWN:
                effectPosition = targetUnit_.transform.position;
            break;
            default:
                effectPosition = MomoUtil.GetChildTransformResursive(targetUnit_.gameObject, "centerAnimation").position;
            break;
        }

        Transform effectPrefab = Singleton<PrefabManager>.Instance.GetEffectPrefab(criticadIdEffect_);
        Transform effect = PoolManager.Pools["OtherPool"].Spawn(effectPrefab, effectPosition, effectPrefab.transform.rotation);
        CheckDirection(effect.localScale.x);

        EffectBase effectBase = effect.GetComponent<EffectBase>();
        effectBase.positionEffect = EffectBase.PositionEffect.IN_FRONT_OF;
        effectBase.SetUpLayersEffect(moveableUnit_, targetUnit_);
    }
    }
