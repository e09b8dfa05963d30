// NGUI replacement: UIToggledObjects, shows or hides objects by the value of the toggle beside it (replacement).
using System.Collections.Generic;
using UnityEngine;

public class UIToggledObjects : MonoBehaviour
{
	public List<GameObject> activate = new List<GameObject>();
	public List<GameObject> deactivate = new List<GameObject>();

	protected virtual void Awake()
	{
		UIToggle toggle = GetComponent<UIToggle>();
		if (toggle != null) EventDelegate.Add(toggle.onChange, Toggle);
	}

	public void Toggle()
	{
		if (!enabled) return;
		UIToggle toggle = GetComponent<UIToggle>();
		if (toggle == null) toggle = UIToggle.current;
		if (toggle == null) return;
		bool val = toggle.value;
		foreach (GameObject go in activate) if (go != null) go.SetActive(val);
		foreach (GameObject go in deactivate) if (go != null) go.SetActive(!val);
	}
}
