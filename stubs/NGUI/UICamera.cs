// NGUI replacement: UICamera's hoveredObject, the object under the finger. Nothing is drawn, so no ray finds it: the touch that moves the finger names it (replacement).
using UnityEngine;

public class UICamera : MonoBehaviour
{
	public static GameObject hoveredObject;
}
