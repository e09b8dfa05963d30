/*
 * Base class for popup dialogs. Start plays a popup sound and scales the dialog in. SetDialog
 * stores the depth, name, comment, callback and options, and OnButtonClick forwards a button name
 * to the callback. Close acts only once: it restores the time scale if the dialog stopped it, then
 * destroys the object either at once or after a shrink animation.
 */
using UnityEngine;
using DaikonForge.Tween;

public class DialogBase : MonoBehaviour
{
	public delegate void DialogCallback( string buttonName );
  protected DialogCallback dialogCallback_;
	[SerializeField]
  protected UILabel commentLabel_;
  protected int depth_;
  protected string name_;
  protected string comment_;
  protected Dialog.Option option_;
  /// <summary>
  /// Set by the first Close so that later calls return early.
  /// </summary>
  protected bool bCloseFlag_ = false;		// CLOSEが呼ばれたフラグ

  // Use this for initialization
  public virtual void Start()
  {
    SoundManager.Instance.PlayEffect( SoundManager.EFFECT_INDEX.DEFAULT_POPUP, false );

    // Scales from 60% to full size over 0.3 s, ignoring the time scale so the animation plays even
    // while the game is paused.
    transform.TweenScale()
      .SetStartValue( Vector3.one * 0.6f )
      .SetEndValue( Vector3.one )
      .SetDuration( 0.3f )
      .SetEasing( (TweenEasingCallback)TweenEasingFunctions.EaseOutBack )
      .SetIsTimeScaleIndependent( true )
      .Play();
  }

  public int DlgDepth { get { return depth_; } }
  public string DlgName { get { return name_; } }

  public void SetDialog( int depth, 
                         string name, 
                         string comment, 
                         DialogCallback callback, 
                         Dialog.Option option )
  {
    depth_ = depth;
    name_ = name;
    comment_ = comment;
    dialogCallback_ = callback;
    option_ = option;

    // A null comment leaves the label's existing text in place.
    if ( commentLabel_ != null && comment != null )
    {
      commentLabel_.text = comment;
    }

  }

  public virtual void SetComment( string comment )
  {
    comment_ = comment;
    if ( commentLabel_ != null )
    {
      commentLabel_.text = comment;
    }
  }

  public virtual void Close( bool bAnimation = true )
  {
    // 二重呼び出し防止
    if ( bCloseFlag_ == true )
    {
      return;
    }
    bCloseFlag_ = true;

    // タイムスケールを戻す
    if ( ( option_ & Dialog.Option.STOP_TIME_SCAIL )  == Dialog.Option.STOP_TIME_SCAIL )
    {
      TimeScaleController.RestoreTimeScale( "dialog" );
    }

    if ( bAnimation == true )
    {
      // コライダーを全部落とす
      for ( int i = 0; i < transform.childCount; ++i )
      {
        // Only direct children are checked; turning off their 2D colliders stops button presses
        // while the dialog shrinks.
        var obj = transform.GetChild(i).gameObject;
        var collider3D = obj.GetComponent<BoxCollider2D>();
        if ( collider3D != null )
        {
          collider3D.enabled = false;
        }
      }

      // When the time scale is zero the dialog is destroyed immediately instead of animating.
      if ( TimeScaleController.GetTimeScale() == 0.0f )
      {
        DestroyObject( gameObject );
      }
      else
      {
        // 演出有
        iTween.ScaleTo( gameObject, iTween.Hash(
          "x", 0.6f,
          "y", 0.6f,
          "time", 0.3f,
          "easetype", iTween.EaseType.easeInBack,
          "ignoretimescale", true,
          "oncomplete", "OnCompleteCloseAnimaition" ) );
      }
    }
    else
    {
      // 演出無
      DestroyObject( gameObject );
    }

    SoundManager.Instance.PlayEffect( SoundManager.EFFECT_INDEX.POPUP_CLOSE, false );
  }

  public virtual void OnButtonClick( string buttonName )
  {
    if ( dialogCallback_ != null )
    {
      dialogCallback_( buttonName );
    }
  }

  /// <summary>
  /// iTween calls this through the oncomplete name, so the method name must match that string.
  /// </summary>
  private void OnCompleteCloseAnimaition()
  {
    if ( gameObject != null )
    {
      DestroyObject( gameObject );
    }
  }
}
