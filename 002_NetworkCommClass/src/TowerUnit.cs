/*
 * Runs a tower unit that takes damage, keeps an HP gauge, changes its look as health drops, and
 * plays a death animation when health runs out. OnUnitSetting has to run first, because it finds
 * the child objects and creates the gauge that Damage, SetHp, HideUnit and the bar methods all
 * use. Damage is the main entry point: it lowers hp_, updates the gauge, briefly tints the sprite,
 * plays a sound, and then either calls Die or updates the damage state through TowerController.
 * Attack only checks missileIndex and logs an error while it is still -1.
 */
using UnityEngine;

public class TowerUnit : Unit {
    UISlider hpSlider;
    Transform spawnMissile;
    Animator animator;
    [SerializeField]
    int missileIndex = -1;
    TowerController towerController;
    Transform towerHpPos;

    Transform animationTranform;

    bool bHide = false;
    /// <summary>
    /// Looks up the child references first, then creates the gauge at TowerHpPos on the first call,
    /// or shows the existing gauge again on later calls. The current sprite colour is saved as
    /// originalColor so the damage tint can be undone.
    /// </summary>
    public override void OnUnitSetting()
    {
        InitReferences();
        if (hpSlider == null) {
            hpSlider = Singleton<UISpawnManager>.Instance.GuageBarSpawn(towerHpPos.gameObject).GetComponent<UISlider>();
        }else{
            hpSlider.gameObject.SetActive (true);
        }
        hpSlider.value = 1;
        originalColor = GetSpriteRenderer().color;
    }

    /// <summary>
    /// The Animator and the TowerController both live on the child named "Animation", not on this
    /// object.
    /// </summary>
    void InitReferences(){
        animationTranform = transform.FindChild ("Animation");
        animator = animationTranform.GetComponent<Animator> ();
        towerController = animationTranform.GetComponent<TowerController> ();
        spawnMissile = transform.FindChild ("missileSpawnPos");
        towerHpPos = transform.FindChild("TowerHpPos");
    }
    public override void Attack() {
        if (missileIndex == -1) {
            Debug.LogError ("missile id is invalid. check missile id");
            return ;
        }
    }
    /// <summary>
    /// Hits are ignored when the tower is already dead, has no-damage set, or is hidden. Example:
    /// with maxHp_ 1000 and hp_ 400, a 100 hit leaves 300, sets the gauge to 0.3, and switches the
    /// state to BAD because 300 is below 330.
    /// </summary>
    public override void Damage(int atkDamage) {
        if (hp_ <= 0 || bNodamage_ ||bHide)
            return;
        hp_ -= atkDamage;
        hpSlider.value = (float)hp_/(float)maxHp_;
        if (towerController.GetMainSpriteRenderer () != null) {
            // This is a pink tint of about (1, 0.73, 0.73). Invoke calls the method by its string
            // name, so renaming InvokeResetDamageColor breaks the colour reset.
            towerController.GetMainSpriteRenderer ().color = new Color (255.0f/ 255.0f, 185.0f/ 255.0f, 185.0f / 255.0f);
            Invoke ("InvokeResetDamageColor", DAMAGE_FLASH_TIME);
        }
        // The destroy sound plays before Die. Die can return early for tutorial units, so the
        // sound still plays for them.
        if (hp_ <= 0) {

            Singleton<SoundManager>.Instance.PlayEffect(SoundManager.EFFECT_INDEX.TOWER_DESTROY);
            Die ();
        }
        else{
            Singleton<SoundManager>.Instance.PlayEffect(SoundManager.EFFECT_INDEX.TOWER_DAMAGE);
            CheckStateTower();
        }
    }
    void InvokeResetDamageColor(){
        towerController.GetMainSpriteRenderer ().color = originalColor;
    }
    /// <summary>
    /// Can be called before InitReferences has run, so it finds the TowerController itself if it is
    /// missing.
    /// </summary>
    override public SpriteRenderer GetSpriteRenderer() {
        if (towerController == null) {
            animationTranform = transform.FindChild ("Animation");
            towerController = animationTranform.GetComponent<TowerController>();
        }
        return towerController.GetMainSpriteRenderer();
    }
    /// <summary>
    /// A forced-invincible tutorial tower skips everything here: it gets no DIE state, no death
    /// animation, no "OnTowerDestroy" message, and its bar stays visible. SendMessage calls a
    /// method with that name on any component of the team manager's GameObject.
    /// </summary>
    protected override void Die(){
        if (bForceInvincibleTutorialUnit)
            return;
        
        towerController.SetStateTower(TowerController.StateTower.DIE);

        animator.Play("death");
        myteamManager_.gameObject.SendMessage("OnTowerDestroy");
        HideHPBar();
    }
    public override void HideHPBar(){
        hpSlider.gameObject.SetActive (false);
    }
    public override void ShowHPBar(UISlider bar = null){
        hpSlider.gameObject.SetActive (true);
    }
    public override bool isTower(){
        return true;
    }
    public override void Move(){
    }
    /// <summary>
    /// A currenthp of 0, which is the default, means the tower starts at full health.
    /// ResetTowerSprite runs first so the sprite no longer shows earlier damage.
    /// </summary>
    public override void SetHp(int hp,int currenthp =0 ){
        towerController.ResetTowerSprite ();
        maxHp_ = hp;
        if (currenthp == 0) {
            hp_ = maxHp_;
        }else {
            hp_ = currenthp;
        }
        hpSlider.value = 1.0f;
        hpSlider.gameObject.SetActive (true);
    }
    /// <summary>
    /// Setting bHide makes Damage ignore all later hits until something clears it.
    /// </summary>
    public void HideUnit(){
        bHide = true;
        if (transform.FindChild ("Animation") != null){
            transform.FindChild("Animation").gameObject.SetActive(false);
        }
        hpSlider.gameObject.SetActive (false);
    }
    /// <summary>
    /// Below 33% of max the state is BAD, and from 33% up to 66% it is MEDIUM. At 66% or above the
    /// state is left as it is. Example: with max 1000, hp 500 gives MEDIUM and hp 700 changes
    /// nothing. The "hurt" animation plays in every case.
    /// </summary>
    void CheckStateTower(){
        if(hp_ < maxHp_*0.33f){
            if (towerController.GetStateTower () != TowerController.StateTower.BAD) {
                towerController.SetStateTower(TowerController.StateTower.BAD);
            }
        }
		else if (hp_ >= maxHp_*0.33f && hp_ < maxHp_*0.66f) {
			if (towerController.GetStateTower () != TowerController.StateTower.MEDIUM) {
				towerController.SetStateTower(TowerController.StateTower.MEDIUM);
				}
		}
        animator.Play ("hurt");
    }
}
