/*
 * Plain yes/no dialog whose answer reaches the caller through the DialogBase callback.
 */
using UnityEngine;

public class DefaultYesNo : DialogBase {
}
