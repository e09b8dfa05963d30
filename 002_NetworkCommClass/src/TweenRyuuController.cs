/*
 * Runs an in-place attack driven by Animator events rather than the base tween update. StartAttack
 * arms the attack and shows the cloud effect only when there is a real target. While the attack is
 * armed, Update keeps the attack point under the target's x position. The first group attack event
 * fires the unit's attack callback and disarms. Death or stun cancels it through StopAnimation.
 */
using UnityEngine;

public class TweenRyuuController : TweenAnimationController
{
    [SerializeField] Transform attackPoint;
    [SerializeField] GameObject cloudEffect;

    private bool attackStarting;

    void Start()
    {
        animator = gameObject.GetComponent<Animator>();
    }
    
    /// <summary>
    /// Exhibition units and target-less units get the cloud hidden and no armed attack, so the
    /// later group event does nothing.
    /// </summary>
    void StartAttack()
    {
        if (moveableUnit.IsExhibitionUnit() || targetUnit == null)
        {
            attackStarting = false;
            cloudEffect.SetActive(false);
        }
        else
        {
            attackStarting = true;
            cloudEffect.SetActive(true);
        }
    }
    protected override void GroupAttackEvent()
    {
        // Clearing the flag first makes the attack callback fire at most once per StartAttack.
        if (attackStarting)
        {
            attackStarting = false;
            moveableUnit.OnAnimationAttackEvent();
        }
    }
    void Update()
    {
        if (!attackStarting || moveableUnit.GetTargetUnit() == null)
        {
            return;
        }
        if (moveableUnit.IsDie() || moveableUnit.state_ == MoveableUnit.UNIT_LOGIC_STATE.STUN)
        {
            StopAnimation();
            return;
        }
        // Only x follows the target; the attack point keeps its own height and depth.
        attackPoint.position = new Vector3(moveableUnit.GetTargetUnit().GetPosition().x, attackPoint.position.y, attackPoint.position.z);
    }
    public override void StopAnimation()
    {
        attackStarting = false;
        animator.ResetTrigger("attack");
        cloudEffect.SetActive(false);
    }
}
