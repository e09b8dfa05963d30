/*
 * Declares a Unity component class that holds no fields or methods.
 */
using UnityEngine;

public class InventoryPanelOpenCloseButton : MonoBehaviour {
}
