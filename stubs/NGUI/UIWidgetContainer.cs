// NGUI replacement: UIWidgetContainer, the base of controls that hold widgets (plain stand-in).
using UnityEngine;

public class UIWidgetContainer : MonoBehaviour
{
}
