/*
 * Plays a looping lightning effect behind the lose screen. Start gives each cloud a random
 * texture, and Thunder then starts a flash coroutine and schedules itself again, so flashes keep
 * coming while the object lives. During each flash the clouds are lit white and the thunder frames
 * are stepped through, after which the clouds drop back to a dark grey and the bolt is hidden.
 */
using UnityEngine;
using System.Collections;

public class LoseThunderEffect : MonoBehaviour {

    [SerializeField]
    private UITexture thunderUiTexture_;

    [SerializeField]
    private Texture[] thunderImage_;

    [SerializeField]
    private UITexture[] cloudUITex_;

    [SerializeField]
    private Texture[] cloudTexImage_;

    private void Start()
    {
        for (int i = 0; i < cloudUITex_.Length; i++)
        {
            // The int overload of Random.Range excludes its upper bound, so only the first two
            // cloud images are ever picked.
            cloudUITex_[i].mainTexture = cloudTexImage_[Random.Range(0,2)];
            cloudUITex_[i].MakePixelPerfect();
        }
        Thunder();
    }

    private void Update()
    {

    }

    private void Thunder()
    {
        // The coroutine is started by name, and a new flash can begin while an earlier one is
        // still running.
        StartCoroutine("ThunderCoroutine");
        //雷の演出は3～6秒間隔で再生されます。
         Invoke("Thunder", Random.Range(3, 7));
    }

    private IEnumerator ThunderCoroutine()
    {
        //ここで再生開始
        thunderUiTexture_.gameObject.SetActive(true);

        for (int i = 0; i < cloudUITex_.Length; i++)
        {
            cloudUITex_[i].color = new Color(1f, 1f, 1f);
        }
        // Each frame is held for 0.1 seconds, so four frames make a flash of about 0.4 seconds.
        for (int i = 0; i < thunderImage_.Length; i++)
        {
            thunderUiTexture_.mainTexture = thunderImage_[i];
            yield return new WaitForSeconds(0.1f);
        }

        for (int i = 0; i < cloudUITex_.Length; i++)
        {
            // The clouds return to quarter brightness between flashes.
            cloudUITex_[i].color = new Color(0.25f, 0.25f, 0.25f);
        }
        thunderUiTexture_.gameObject.SetActive(false);
    }
}
