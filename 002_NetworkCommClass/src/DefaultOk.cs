/*
 * Plain OK dialog; all of its behavior comes from DialogBase.
 */
using UnityEngine;

public class DefaultOk : DialogBase {
}
