/*
 * At start, copies prefactureName from GlobalSceneDataManager into the assigned label once.
 */
using UnityEngine;

public class PrefactureNameController : MonoBehaviour
{
    [SerializeField]
    UILabel label;

	// Use this for initialization
	void Start () 
	{
        label.text = Singleton<GlobalSceneDataManager>.Instance.prefactureName;
	}
}
