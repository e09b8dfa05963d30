/*
 * Shows a full-screen overlay for a leader skill as a child of the main camera: a background
 * sprite fades in, a particle system plays and handlerCallActiveSkill is invoked. Start sizes the
 * background to the camera view and places the particles for animationType. Update repeats that
 * sizing whenever the camera's orthographic size changes, so the overlay follows zooms.
 * DestroyAnimation fades out, stops the particles and destroys the object after 0.5 s. The static
 * DeleteCinematic applies DestroyAnimation to every instance under the main camera.
 */
using UnityEngine;
using System.Collections;

public class CinematicController : SkillAnimationController
{
    #region Options
    public Define.LeaderSkillType leaderSkillType;
    #endregion Options
    
    #region Parameters
    public enum Side{LEFT,RIGHT};
    
    [Header("Paramaters")]
    public Side side;
    public float timeToWait;
    public float timeShowCharacters;
    #endregion Parameters
    
    #region References
    [Header("References")]    
    [SerializeField]
    private GameObject background;
    [SerializeField]
    private GameObject gameObjectParticleSystem;
    [SerializeField]
    private Sprite[] spriteTextList;
    #endregion References
    #region Privates
    private Camera mainCamera;
    private CameraController cameraController;
    private float maxAlpha;
    private float fadeInTime = 0.25f;
    private float previousOrtographicSize;
    private Vector3 playerTowerPos;
    private SpriteRenderer backgroundSpriteRender;
    #endregion Privates
    #region Editor Only
    [SerializeField]
    private Vector2 pixelsToUnits;
    #endregion Editor Only
    
    public LeaderSkillController.AnimationType animationType { get; set; }
    
    // CallBack=アクティブスキル指令する場合が必要の
	public delegate void CallActiveSkillReference();
    public CallActiveSkillReference handlerCallActiveSkill{ get; set; }
    
    //----MONOBEHAVIOUR FUNCTIONS----
    #region Awake
    private void Awake()
    {
        backgroundSpriteRender = background.GetComponent<SpriteRenderer>();
        // The alpha set on the sprite becomes the fade-in target, and the sprite starts
        // transparent so the fade begins from invisible.
        maxAlpha = backgroundSpriteRender.color.a;
        backgroundSpriteRender.color = new Color(backgroundSpriteRender.color.r,backgroundSpriteRender.color.g,backgroundSpriteRender.color.b,0);
    }
    #endregion Awake
    
	#region Start
    private void Start ()
    {
        // This finds the camera through the MainCamera tag. Parenting the overlay to it makes the
        // overlay follow camera movement, and the local Z of 1 places it in front of the camera.
        mainCamera = GameObject.FindGameObjectWithTag("MainCamera").camera;
        previousOrtographicSize = mainCamera.orthographicSize;
        gameObject.transform.parent = mainCamera.gameObject.transform;

        gameObject.transform.localPosition = new Vector3(0,0,1);
        // The background's origin goes to the bottom-left corner of the view, and it is scaled to
        // the full view. For example, size 5 and aspect 1.6 give a corner at (-8, -5) and a width
        // of 16 times pixelsToUnits.x.
        background.transform.localPosition  = new Vector3(-mainCamera.orthographicSize * mainCamera.aspect,-mainCamera.orthographicSize,0);
        background.transform.localScale = new Vector3(mainCamera.orthographicSize * mainCamera.aspect * pixelsToUnits.x * 2, mainCamera.orthographicSize * pixelsToUnits.y * 2, 1);
        

        MomoUtil.SetChildsLayerOrder(gameObjectParticleSystem, -1,"Units0");
        MomoUtil.SetChildsLayerOrder(background, -2,"Units0");
        
        // The tower position is read only once. Later layout calls reuse it even if the tower
        // moves.
        playerTowerPos = Singleton<GameManager>.Instance.GetPlayerUnitManager().GetTowerUnit().GetPosition();
        // animationType and handlerCallActiveSkill must be assigned before Start runs.
        // PlayAnimation calls the handler without a null check, so an unset handler throws
        // NullReferenceException.
        SetAnimationConfig();
        PlayAnimation();  
    }
    #endregion Start
	
    //When Camera zoom increase
	#region Update
	private void Update()
    {
        // Comparing with the last size redoes the layout only on frames where the zoom actually
        // changed.
        if(previousOrtographicSize != mainCamera.orthographicSize)
        {
            background.transform.localPosition  = new Vector3(-mainCamera.orthographicSize * mainCamera.aspect,-mainCamera.orthographicSize,0);
            background.transform.localScale = new Vector3(mainCamera.orthographicSize * mainCamera.aspect * pixelsToUnits.x * 2, mainCamera.orthographicSize * pixelsToUnits.y * 2, 1);
            
            SetAnimationConfig();
            previousOrtographicSize = mainCamera.orthographicSize;
        }
    }
    #endregion Update
    
    //----PRIVATE FUNCTIONS----
    #region SetPositionPS
    private void SetPositionPSAttack(GameObject gameObjectPS)
    {
        // The height from the tower up to the top of the view is the camera Y plus the size minus
        // the tower Y. For example, a camera at Y 0 with size 5 and the tower at -3 gives 8.
        float mainCameraHeight = mainCamera.transform.position.y + mainCamera.orthographicSize - playerTowerPos.y;
        gameObjectParticleSystem.transform.localScale = new Vector3(0,mainCameraHeight,0);
        gameObjectParticleSystem.particleSystem.startLifetime = mainCamera.orthographicSize * mainCamera.aspect/ 10;
        
        switch (side) 
       	{
            case Side.RIGHT:
                // The emitter sits on the view edge opposite the side value, 1 unit above the
                // middle of that band, and is rotated to face inward.
                gameObjectPS.transform.localPosition = new Vector3(-mainCamera.orthographicSize * mainCamera.aspect, playerTowerPos.y + mainCameraHeight * 0.5f + 1, 10);
                gameObjectPS.transform.localRotation = Quaternion.Euler(0, 90, 0);
               break;
            case Side.LEFT:
                gameObjectPS.transform.localPosition = new Vector3(mainCamera.orthographicSize * mainCamera.aspect,playerTowerPos.y + mainCameraHeight * 0.5f + 1, 10);
                gameObjectPS.transform.localRotation = Quaternion.Euler(0, -90, 0);
               break;
            default: break;
        }
    }
    #endregion SetPositionPS
    private void SetPositionPSDefense(GameObject gameObjectPS)
    {
        // The particles stretch across the full view width at a fixed 1.5 units above the tower.
        gameObjectParticleSystem.transform.localScale = new Vector3(mainCamera.orthographicSize * mainCamera.aspect * 2,1,1);
        gameObjectPS.transform.localPosition = new Vector3(0,playerTowerPos.y + 1.5f,10);
    }
    #region SetPositionPSWeaker
    private void SetPositionPSWeaker(GameObject gameObjectPS)
    {
        float mainCameraHeight = mainCamera.transform.position.y + mainCamera.orthographicSize - playerTowerPos.y;
        // The particles cover the full width and the band from the tower up to the top of the
        // view, centred vertically in that band.
        gameObjectParticleSystem.transform.localScale = new Vector3(mainCamera.orthographicSize * mainCamera.aspect * 2,mainCameraHeight,1);
        gameObjectPS.transform.localPosition = new Vector3(0,playerTowerPos.y + mainCameraHeight * 0.5f,10);
    }
    #endregion SetPositionPSWeaker
    #region SetAnimationConfig
    private void SetAnimationConfig()
    {
        // The ATTACK and DEFENSE cases share one layout. Any other type leaves the particle
        // transform as authored.
        switch(animationType)
        {
            case LeaderSkillController.AnimationType.ATTACK:
                SetPositionPSDefense(gameObjectParticleSystem);
                break;
            case LeaderSkillController.AnimationType.DEFENSE:
                SetPositionPSDefense(gameObjectParticleSystem);
                break;
            case LeaderSkillController.AnimationType.ENEMY_WEAKER:
                SetPositionPSWeaker(gameObjectParticleSystem);
                break;
            default: break;
        }
    }
    #endregion SetAnimationConfig
    #region PlayAnimation
    private void PlayAnimation()
    {
        FadeInBackground();
        gameObjectParticleSystem.particleSystem.Play();
        handlerCallActiveSkill();
    }
    #endregion PlayAnimation
    #region StopAnimation
    public void DestroyAnimation()
    {
        FadeOutBackground();
        gameObjectParticleSystem.particleSystem.Stop();
        // The 0.5 s delay outlasts the 0.25 s fade, so the object is destroyed only after it has
        // become transparent.
        Destroy(gameObject,0.5f);
    }
    #endregion StopAnimation
    #region FadeIn/OutBackground
    private void FadeInBackground()
    {
        Hashtable ht = new Hashtable();
        ht.Add("from",0f);
        ht.Add("to",maxAlpha);
        ht.Add("time",fadeInTime);
        // Fade-in and fade-out both update alpha through OnFadeOutUpdate. iTween calls it by name
        // on this object.
        ht.Add("onupdate","OnFadeOutUpdate");
        iTween.ValueTo(gameObject,ht);
    }
    #endregion FadeIn/OutBackground
    private void FadeOutBackground()
    {
        Hashtable ht = new Hashtable();
        ht.Add("from",maxAlpha);
        ht.Add("to",0f);
        ht.Add("time",fadeInTime);
        ht.Add("onupdate","OnFadeOutUpdate");
        iTween.ValueTo(gameObject,ht);
    }
    private void OnFadeOutUpdate(float alpha)
    {
        backgroundSpriteRender.color = new Color(backgroundSpriteRender.color.r,backgroundSpriteRender.color.g,backgroundSpriteRender.color.b,alpha);
    }
    
    // ---- PUBLIC STATIC FUNCTIONS ----
    #region DeleteCinematic
    public static void DeleteCinematic()
    {
        Transform cinematicAttack = Camera.main.transform.FindChild("Cinematic_background_attack(Clone)");
        Transform cinematicDefense = Camera.main.transform.FindChild("Cinematic_background_defense(Clone)");
        Transform cinematicWeak = Camera.main.transform.FindChild("Cinematic_background_weak(Clone)");
        // Every child of Camera.main is checked, so all overlays currently showing are faded out
        // together.
        for (int i = 0; i < Camera.main.transform.childCount; ++i)
        {
            CinematicController cinematicController = Camera.main.transform.GetChild(i).GetComponent<CinematicController>();
            if (cinematicController != null)
            {
                cinematicController.DestroyAnimation();
            }
        }
    }
    #endregion DeleteCinematic
}
