/*
 * Fires lightning strikes through the shared instantiation singleton, one per unit of skill value;
 * the float is truncated, e.g. 3.7 gives 3.
 */
using UnityEngine;

public class LeaderSkillMeteo : LeaderSkill {

    private GameObject prefabEffectLightningSkill;

    public override void ActiveSkill()
    {
        int activatedTimes = (int)GetLeaderSkillInfo().GetCurrentValue();
        Singleton<LeaderSkillMeteteoInstantiations>.Instance.ActivateLightningSkill(activatedTimes);

    }

    public override void DeActiveSkill()
    {
    }
}
