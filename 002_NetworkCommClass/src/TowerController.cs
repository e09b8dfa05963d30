/*
 * Shows a tower's damage through its layered sprites. A state from GOOD to DIE picks the body,
 * bandage, eye, sweat and crystal-ball sprites by name, from spriteSheet_ and from crystal sprites
 * loaded out of Resources. OnEnable caches child renderers, the sigen level and those sprites.
 * ResetTowerSprite marks the tower as enemy or player and returns it to GOOD, and SetStateTower
 * then moves it through damage until DIE locks it. SetHurtImage and RestoreFromHurt lay a short
 * hurt look over the current state and remove it again, and on enemy towers the crystal effect's
 * rotation duration follows the state.
 */
using UnityEngine;

public class TowerController : MonoBehaviour
{
    /// <summary>
    /// Damage levels in order. DIE is final until ResetTowerSprite or OnEnable clears
    /// towerDestroyed.
    /// </summary>
    public enum StateTower
    {
        GOOD = 0,
        MEDIUM = 1,
        BAD = 2,
        DIE = 3
    }

    public enum Towers
    {
        Hipo = 0,
        Inu = 1,
        Kuma = 2,
        Neko = 3,
        Ookami = 4,
        Seiuchi = 5
    }
    StateTower stateTower;
    //Componentes del interior de la torre
    [SerializeField]
    private SpriteRenderer main;
    [SerializeField]
    private SpriteRenderer bandage;
    [SerializeField]
    private SpriteRenderer eye;
    [SerializeField]
    private SpriteRenderer sweat;
    [SerializeField]
    private SpriteRenderer crystal_ball;
    /// <summary>
    /// Found by child name in OnEnable rather than set in the inspector. It stays null if that
    /// child is missing.
    /// </summary>
    private SpriteRenderer crystall_ball_damage;

    [SerializeField]
    private Transform smoke_position;
    [SerializeField]
    private Transform rocks;
    [SerializeField]
    private Sprite[] spriteSheet_;
    /// <summary>
    /// Crystal sprites loaded in OnEnable from Resources "Tower/crystalBall" and looked up by name.
    /// </summary>
    private Sprite[] crystalBallList_;

    /// <summary>
    /// Sigen level, used to pick the "ball_lv" crystal sprite for the player's tower.
    /// </summary>
    private int level_tower_;
    private Transform towerLeveUpEffectTransform;

	private int state;
	private Animator animator;

	/// <summary>
	/// Set when DIE is applied. While it is true, SetStateTower ignores new states.
	/// </summary>
	private bool towerDestroyed;

    /// <summary>
    /// Decided in ResetTowerSprite from the parent TowerUnit's id.
    /// </summary>
    private bool isEnemyTower;
    private GameObject effectEnemyTower;
    
    private void OnEnable()
    {
        // Each enable clears the destroyed lock, so a re-enabled tower can take states again.
        towerDestroyed = false;
        animator = gameObject.GetComponent<Animator>();

        Transform sprite = MomoUtil.GetChildTransformResursive(this.gameObject, "crytal_ball_damage_sprite");
        if (sprite != null)
        {
             crystall_ball_damage = sprite.GetComponent<SpriteRenderer>();
        }
        else
        {
            CLog.Log("There is no crytall_ball_damage sprite in the tower object, you should add that sprite", CLog.LEVEL.WARNING);
        }


        // The level is read from the PlayerController singleton, so that singleton must be
        // available when a tower is enabled.
        level_tower_ = Singleton<PlayerController>.Instance.GetCurrentSigenLevel();

        // Only loaded objects that cast to Sprite are kept.
        Object[] spriteObjects = Resources.LoadAll("Tower/crystalBall");
        if (spriteObjects != null)
        {
            System.Collections.Generic.List<Sprite> spriteList = new System.Collections.Generic.List<Sprite>();
            for (int i = 0; i < spriteObjects.Length; i++)
            {
                Sprite spriteResource = spriteObjects[i] as Sprite;
                if (spriteResource != null)
                {
                    spriteList.Add(spriteResource);
                }
            }
            crystalBallList_ = spriteList.ToArray();
        }

        towerLeveUpEffectTransform = MomoUtil.GetChildTransformResursive(this.gameObject, "Tower_level_up");
        // Sets the effect's rotation duration to 2, but only when the tower is already marked as
        // an enemy and its effect is cached.
        SlowSpeedEnemyEffect(2);
    }

    public SpriteRenderer GetMainSpriteRenderer()
    {
        return main;
    }

    /// <summary>
    /// Applies the current state
    /// </summary>
    public void ChangeState()
    {
        // Besides the sprites, this sets the enemy effect's rotation duration: 3 for MEDIUM and 4
        // for BAD. GOOD and DIE leave the duration unchanged.
        switch (stateTower)
        {
            case StateTower.BAD:
                SetImages(StateTower.BAD);
                SlowSpeedEnemyEffect(4);
                break;
            case StateTower.GOOD:
                SetImages(StateTower.GOOD);
                break;
            case StateTower.MEDIUM:
                SetImages(StateTower.MEDIUM);
                SlowSpeedEnemyEffect(3);
                break;
            case StateTower.DIE:
                towerDestroyed = true;
                SetImages(StateTower.DIE);
                break;
            default:
                break;
        }
    }

    
    public StateTower GetStateTower()
    {
        return stateTower;
    }

    /// <summary>
    /// Setter of the state tower
    /// </summary>
    /// <param name="stateTower"></param>
    public void SetStateTower(StateTower stateTower)
    {
        // Once DIE has been applied, every later state is ignored, so a dead tower cannot show
        // recovery.
        if(!towerDestroyed)
        {
            this.stateTower = stateTower;
            ChangeState();
        }
    }

    public void ResetTowerSprite()
    {
        // Towers whose parent TowerUnit has a unitId above 110000 are treated as enemy towers. The
        // effect child is searched for once and then cached.
        if (transform.parent.GetComponent<TowerUnit>().unitId > 110000)
        {
            isEnemyTower = true;

            if (effectEnemyTower == null)
            {
                Transform enemyEffectTransform = MomoUtil.GetChildTransformResursive(this.gameObject, "crytal_ball_effect");
                if (enemyEffectTransform != null)
                {
                    effectEnemyTower = MomoUtil.GetChildTransformResursive(this.gameObject, "crytal_ball_effect").gameObject;
                }
            }
            if (effectEnemyTower != null)
            {
                effectEnemyTower.SetActive(true);
            }
        }
        else
        {
            isEnemyTower = false;                        
        }

        towerDestroyed = false;
        // The state is set directly rather than through SetStateTower, so the reset works even
        // after DIE.
        stateTower = StateTower.GOOD;
        ChangeState();        
    }

    /// <summary>
    /// Show the smoke above the tower when it is in BAD state
    /// </summary>
    void ShowSmookeEffect()
    {
        // Takes the smoke effect from the "OtherPool" pool at smoke_position.
        Transform effectObject = PrefabManager.Instance.GetEffectPrefab(20);
        Vector3 position = smoke_position.position;
        PathologicalGames.PoolManager.Pools["OtherPool"].Spawn(effectObject, position, Quaternion.identity);

        SpriteRenderer effectSpriteRenderer = effectObject.transform.FindChild("effectSpriteAnimator").GetComponent<SpriteRenderer>();
        effectSpriteRenderer.sortingLayerName = "Units0";
        effectSpriteRenderer.sortingOrder = 3;
    }

    /// <summary>
    /// Swaps the body only when the sheet has a "body_hurt" sprite, because GetIndex returns -1
    /// when the name is absent. The other lookups in this class assume their names exist.
    /// </summary>
    void CheckBodyHurtSprite()
    {
        // Looks up "body_hurt" and assigns that sprite when the sheet has it.
        if (SpriteMethods.GetIndex(spriteSheet_, "body_hurt") > -1)
        {
            main.sprite = spriteSheet_[SpriteMethods.GetIndex(spriteSheet_, "body_hurt")];
        }
    }

    /// <summary>
    /// Applies a hurt look for the current state. BAD closes the eye and adds sweat and smoke. GOOD
    /// and MEDIUM show a crying eye, clear the sweat and use the hurt body if one exists. DIE
    /// changes nothing.
    /// </summary>
    public void SetHurtImage()
    {
        switch (stateTower)
        {
            case StateTower.BAD:
                CheckEyeClosed();
                sweat.sprite = spriteSheet_[SpriteMethods.GetIndex(spriteSheet_, "sweat")];
                ShowSmookeEffect();
                break;
            case StateTower.MEDIUM:
                CheckEyeCrying();
                sweat.sprite = null;
                CheckBodyHurtSprite();
                break;
            case StateTower.GOOD:
                CheckEyeCrying();
                sweat.sprite = null;
                CheckBodyHurtSprite();
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Turn off the hurt animation 
    /// </summary>
    public void RestoreFromHurt()
    {
        // Clears the sweat, restores the normal eye and sets the body sprite for the state,
        // undoing SetHurtImage. DIE is left as it is.
        sweat.sprite = null;
        CheckEye();
        switch (stateTower)
        {
            case StateTower.MEDIUM:
                main.sprite = spriteSheet_[SpriteMethods.GetIndex(spriteSheet_, "damage_1")];
                break;
            case StateTower.GOOD:
                main.sprite = spriteSheet_[SpriteMethods.GetIndex(spriteSheet_, "no_damage")];
                break;
            case StateTower.BAD:
                main.sprite = spriteSheet_[SpriteMethods.GetIndex(spriteSheet_, "damage_2")];
                break;
            default:
                break;
        }
    }

    void CheckEye()
    {
        eye.sprite = spriteSheet_[SpriteMethods.GetIndex(spriteSheet_, "eye")];
    }

    void CheckEyeCrying()
    {
        eye.sprite = spriteSheet_[SpriteMethods.GetIndex(spriteSheet_, "eye_crying")];
    }

    void CheckEyeClosed()
    {
        eye.sprite = spriteSheet_[SpriteMethods.GetIndex(spriteSheet_, "eye_closed")];
    }
    
    
    /// <summary>
    /// Sets the full sprite set for a state. The damage overlay uses the crystal sprites "damage_1"
    /// to "damage_3" and is cleared on GOOD. On GOOD the crystal ball follows the level, so level 2
    /// picks "ball_lv2", or "ball_enemy" on an enemy tower. DIE changes only the eye and the
    /// overlay and keeps the last body sprites.
    /// </summary>
    private void SetImages(StateTower stateTower)
    {
        switch (stateTower)
        {
            case StateTower.BAD:
                main.sprite = spriteSheet_[SpriteMethods.GetIndex(spriteSheet_, "damage_2")];
                bandage.sprite = null;
                CheckEye();
                crystall_ball_damage.sprite = crystalBallList_[SpriteMethods.GetIndex(crystalBallList_, "damage_2")];
                sweat.sprite = null;
                break;
            case StateTower.MEDIUM:
                main.sprite = spriteSheet_[SpriteMethods.GetIndex(spriteSheet_, "damage_1")];
                bandage.sprite = spriteSheet_[SpriteMethods.GetIndex(spriteSheet_, "bands")];
                CheckEye();
                crystall_ball_damage.sprite = crystalBallList_[SpriteMethods.GetIndex(crystalBallList_, "damage_1")];
                sweat.sprite = null;
                break;
            case StateTower.GOOD:
                main.sprite = spriteSheet_[SpriteMethods.GetIndex(spriteSheet_, "no_damage")];
                bandage.sprite = null;
                CheckEye();
                sweat.sprite = null;
                if (!isEnemyTower)
                {
                    crystal_ball.sprite = crystalBallList_[SpriteMethods.GetIndex(crystalBallList_, "ball_lv" + level_tower_)];
                }
                else
                {
                    crystal_ball.sprite = crystalBallList_[SpriteMethods.GetIndex(crystalBallList_, "ball_enemy")];
                    if (effectEnemyTower != null)
                    {
                        effectEnemyTower.GetComponent<SpriteRenderer>().sprite = crystalBallList_[SpriteMethods.GetIndex(crystalBallList_, "enemy_tower_effect")];
                    }
                }
                crystall_ball_damage.sprite = null;
                break;
            case StateTower.DIE:
                CheckEyeCrying();
                crystall_ball_damage.sprite = crystalBallList_[SpriteMethods.GetIndex(crystalBallList_, "damage_3")];
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Stores the level so later GOOD states keep it. It then spawns a pooled effect at the crystal
    /// ball and shows "ball_lv" plus the new level at once.
    /// </summary>
    public void IncreaseLevelTower(int level)
    {
        level_tower_ = level;
        
        PathologicalGames.PoolManager.Pools["OtherPool"].Spawn(PrefabManager.Instance.GetEffectPrefab(45/*towerLeve*/), crystal_ball.gameObject.transform.position, Quaternion.identity);
        
        crystal_ball.sprite = crystalBallList_[SpriteMethods.GetIndex(crystalBallList_, "ball_lv" + level)];
    }

    /// <summary>
    /// Applies only to enemy towers with a cached effect, and the value becomes that effect's
    /// TweenRotation duration.
    /// </summary>
    private void SlowSpeedEnemyEffect(float time)
    {
        if (isEnemyTower && effectEnemyTower != null)
        {
            TweenRotation tweenRotation = effectEnemyTower.GetComponent<TweenRotation>();
            tweenRotation.duration = time;
        }
    }

    /// <summary>
    /// Destroys the effect object rather than deactivating it. The null checks elsewhere then skip
    /// it.
    /// </summary>
    private void DisableEffectEnemy()
    {
        if (effectEnemyTower != null)
            Destroy(effectEnemyTower);
    }

    /// <summary>
    /// Unloads each sprite in both arrays when the tower is destroyed.
    /// </summary>
    private void OnDestroy()
    {
        Debug.Log("OnDestroy");

        foreach (Sprite s in crystalBallList_)
        {
            Resources.UnloadAsset(s);
        }
        foreach (Sprite s in spriteSheet_)
        {
            Resources.UnloadAsset(s);
        }
    }
}
