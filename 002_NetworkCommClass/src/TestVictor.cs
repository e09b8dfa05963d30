/*
 * On start, spawns testPrefab under the descendant named "Animation", placed from that object's
 * position and its sprite's height.
 */
using UnityEngine;

public class TestVictor : MonoBehaviour {
    public GameObject testPrefab;

	void Start () {

        Transform mytrans = MomoUtil.GetChildTransformResursive(gameObject, "Animation");
        SpriteRenderer mysprite = mytrans.GetComponent<SpriteRenderer>();
        // The x mirrors the child's world x plus 0.05; y is the sprite bounds height plus 0.5,
        // used as an absolute world y; z is fixed at 1.
        Vector3 pos = new Vector3( -mytrans.position.x + 0.05f, mysprite.bounds.size.y + 0.5f, 1f);
        GameObject effect = Instantiate(testPrefab) as GameObject;
        effect.transform.parent = mytrans.transform;
        effect.transform.position = pos;
	}
}
