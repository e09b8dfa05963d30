/*
 * Declares a Unity component class with no fields or methods.
 */
using UnityEngine;

public class ConditionScrollView : MonoBehaviour {
}
