/*
 * Holds a group of smoke effects; ShowSmoke activates one child chosen at random from the child
 * count cached in Start.
 */
using UnityEngine;

public class smokeRobotController : MonoBehaviour {

	[SerializeField] GameObject effectsGroup;

	int numParticleSystems_;

	// Use this for initialization
	void Start () {
		numParticleSystems_ = effectsGroup.transform.childCount;
	}

	public void ShowSmoke(){
		int randomIndex = Random.Range(0, numParticleSystems_);

		effectsGroup.transform.GetChild(randomIndex).gameObject.SetActive(true);
	}

}
