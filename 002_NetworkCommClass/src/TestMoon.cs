/*
 * Test hook: logs when enabled, and on click logs and opens the RaidPopupPanel dialog.
 */
using UnityEngine;

public class TestMoon : MonoBehaviour {

    private void OnEnable()
    {
        Debug.Log("testmoon onenable");
    }
    private void OnClick()
    {
        Debug.Log("click");
        Singleton<DialogManager>.Instance.AddDialog("RaidPopupPanel", string.Empty, null, Dialog.Option.NONE);
    }
}
