/*
 * Drives a leader-skill icon and builds a cool-time icon overlay. PlayAnimation plays the animator
 * state named after leaderSkill, and SetTextMessages flips the text object horizontally for skill
 * values 10 to 15. CreateCoolTimeIcon adds an "iconUIGroup" under the cameraUI object. It then
 * places one "iconUI" prefab copy, scaled to 125, at the position of each child of
 * BottomButtonList. DeleteCoolTimeIcon finds that group by name and destroys it.
 */
using UnityEngine;

public class IconAnimationController : MonoBehaviour {

    [SerializeField, Header("References")]
    SpriteRenderer main;
    [SerializeField]
    SpriteRenderer second_main;
    [SerializeField]
    SpriteRenderer arrow;
    [SerializeField]
    GameObject text;

    public Vector3 scaleIcon;
    [SerializeField]
    Animator animator;
    public Sprite[] spriteSheet_;

    public Define.LeaderSkillType leaderSkill;

    public void PlayAnimation()
    {
        // The animator needs a state whose name matches the enum member's name exactly.
        animator.Play(leaderSkill.ToString());
    }
    public void SetTextMessages()
    {
        if ((int)leaderSkill >= 10 && (int)leaderSkill <= 15)
        {
            // Negating x mirrors the text, so a second call turns it back.
            text.transform.localScale = new Vector3 (-text.transform.localScale.x, text.transform.localScale.y, text.transform.localScale.z);
        }
    }

    public static void CreateCoolTimeIcon() {
        GameObject icon = Singleton<PrefabManager>.Instance.GetGeneralPrefab("iconUI").gameObject;
        GameObject cameraUI = GameObject.FindGameObjectWithTag("cameraUI");
        Transform reference = MomoUtil.GetChildTransformResursiveContains(cameraUI, "BottomButtonList");
        GameObject reader = NGUITools.AddChild (cameraUI);
        reader.name = "iconUIGroup";
        reader.AddComponent<UIWidget>();
        reader.transform.localScale = Vector3.one;
        reader.transform.position = Vector3.zero;
        GameObject iconUI=null;
        for (int i = 0; i < reference.transform.childCount; i++) {
            iconUI=NGUITools.AddChild(reader,icon);
            iconUI.transform.localScale=Vector3.one*125;
            iconUI.transform.position = Vector3.zero;
            iconUI.transform.position=reference.transform.GetChild(i).position;
          
        }
    }
    public static void  DeleteCoolTimeIcon() {
        GameObject cameraUI = GameObject.FindGameObjectWithTag("cameraUI");
        Destroy(cameraUI.transform.Find("iconUIGroup").gameObject);
    }
}
