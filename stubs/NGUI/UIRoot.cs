// NGUI replacement: UIRoot, the top of the UI holding its design height (replacement).
using UnityEngine;

public class UIRoot : MonoBehaviour
{
	public int manualHeight = 720;
}
