/*
 * Opens the action cinematic under the UI root and hands it a damage rate of the skill value
 * divided by 100, e.g. 150 gives 1.5; deactivation does nothing.
 */
using UnityEngine;

public class LeaderSkillActionKamen : LeaderSkill {


    public override void ActiveSkill()
    {
        GameObject EStage = GameObject.FindGameObjectWithTag("uiRoot");
        GameObject IEffect = Singleton<PrefabManager>.Instance.GetGeneralPrefab("Cinematic_dialog_action_kamen").gameObject;
        GameObject effect = NGUITools.AddChild(EStage, IEffect);

        effect.GetComponent<ActionKamenController>().damageActionKamenDamageRate = leaderSkillInfo_.GetCurrentValue() * 0.01f;
    }

    public override void DeActiveSkill()
    {
    }
}
