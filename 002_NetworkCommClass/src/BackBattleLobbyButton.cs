/*
 * Component that only holds a reference to a grid object assigned in the inspector.
 */
using UnityEngine;

public class BackBattleLobbyButton : MonoBehaviour {
    public GameObject grid;
}
