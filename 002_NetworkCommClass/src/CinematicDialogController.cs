// The game's missing CinematicDialogController, rewritten from its callers: a replacement.
using UnityEngine;

/// <summary>
/// The leader skill's cut-in dialog. The skill runs when the cut-in completes, after showTime_ or
/// when the player taps the pause panel, and only once.
/// </summary>
public class CinematicDialogController : MonoBehaviour
{
	[SerializeField]
	private float showTime_ = 1.5f;

	private CinematicController.CallActiveSkillReference callActiveSkill_;
	private bool bComplete_ = false;

	public void InitReferences( LeaderSkillController.AnimationType animationType, CinematicController.CallActiveSkillReference callActiveSkill, CinematicController.Side side, LeaderSkillInfo lsInfo )
	{
		// The cut-in shows the same for every skill type and side; only the callback is kept.
		callActiveSkill_ = callActiveSkill;
		Invoke( "AnimationComplete", showTime_ );
	}

	public void AnimationComplete()
	{
		if( bComplete_ )
			return;
		bComplete_ = true;
		CancelInvoke( "AnimationComplete" );

		if( callActiveSkill_ != null )
			callActiveSkill_();
		Destroy( gameObject );
	}
}
