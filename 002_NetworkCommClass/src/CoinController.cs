/*
 * Moves a coin left every frame at `speed` units per second and removes it once it leaves the left
 * of the view. Any 2D trigger contact collects it.
 */
using UnityEngine;

public class CoinController : MonoBehaviour {



	public float speed;
	[SerializeField] GameObject prefabEffect;
	Camera mainCamera;
	// Use this for initialization
	void Start () {
		mainCamera = Camera.main;
	}
	
	// Update is called once per frame
	void Update () {
		gameObject.transform.position += Vector3.left * Time.deltaTime * speed;
		// The left edge is -orthographicSize*aspect, with one extra unit of margin. With size 5
		// and aspect 1.6, the coin is destroyed once x < -9.
		if (gameObject.transform.position.x < -mainCamera.orthographicSize * mainCamera.aspect - 1) {
			Destroy(gameObject);
		}
	}

	void OnTriggerEnter2D(Collider2D other) {
		// Credits the LoadingGameController on the grandparent, spawns the effect 0.25 above the
		// coin, then destroys the coin.
		gameObject.transform.parent.parent.GetComponent<LoadingGameController> ().AddCoin ();
		Vector3 posCoin = new Vector3(gameObject.transform.position.x, gameObject.transform.position.y + 0.25f, gameObject.transform.position.z);
		Instantiate(prefabEffect,posCoin,Quaternion.identity);
		Destroy (gameObject);
	}
}
