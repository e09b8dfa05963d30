using UnityEngine;

public class BattleLoseAnimation : MonoBehaviour {

    // 뭉게구름 2장이 사용되는데 랜덤하게 바뀌면서 움직임.
    [SerializeField]
    UITexture[] cloudUITex_;

    [SerializeField]
    Texture[] cloudTexImage_;

	// Use this for initialization
	void Start () {
        for (int i = 0; i < cloudUITex_.Length; ++i)
        {
            // Random.Range with ints excludes the top value, so only the first two textures are
            // ever picked.
            cloudUITex_[i].mainTexture = cloudTexImage_[Random.Range(0, 2)];
            cloudUITex_[i].MakePixelPerfect();
        }
	}

}
