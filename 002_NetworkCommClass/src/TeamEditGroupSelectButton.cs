/*
 * SetEnable activates the child named "enable" or the child named "disable" to match the flag and
 * deactivates the other, so exactly one of them is shown.
 */
using UnityEngine;

public class TeamEditGroupSelectButton : MonoBehaviour
{
    // Use this for initialization
    void Start ()
    {
	
	}

    public void SetEnable(bool benable)
    {
		if (benable) {
			this.transform.FindChild ("enable").gameObject.SetActive (true);
			this.transform.FindChild ("disable").gameObject.SetActive(false);
		} else {
			this.transform.FindChild ("enable").gameObject.SetActive (false);
			this.transform.FindChild ("disable").gameObject.SetActive(true);
		}

    }
}
