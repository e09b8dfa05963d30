/*
 * Runs a small coin-collecting game. Update adds up elapsed time and spawns a coin under
 * coinsGroup after a random delay between minTimeCoin and maxTimeCoin, until num_coins reaches
 * maxCoins. AddCoin is called from outside and, while enableGetCoins is true, counts a coin and
 * updates the label. Reaching the limit destroys every coin and stops the loop.
 */
using UnityEngine;

public class LoadingGameController : MonoBehaviour {

	[SerializeField] Animator animator;
	[SerializeField] GameObject coinPrefab;
	[SerializeField] GameObject coinsGroup;
	[SerializeField] float speedCoins;
	[SerializeField] UILabel numCoinsLabel;

	[SerializeField] float minTimeCoin;
	[SerializeField] float maxTimeCoin;
	private float timeSpawnCoin;
	private float timeCounter;
	private int num_coins_;
	public int num_coins {get{return num_coins_;} set{num_coins_ = value;}}

	private int maxCoins_;
	public int maxCoins {get{return maxCoins_;} set{maxCoins_ = value;}}

	private Camera mainCamera;
	private bool enterUpdate;
	public bool enableGetCoins;

	void Awake () {
		num_coins = 0;
		mainCamera = Camera.main;
		enableGetCoins = true;
	}

	// Use this for initialization
	void Start () {
		enterUpdate = true;
		SetTimeNextCoin ();
	}
	
	// Update is called once per frame
	void Update () {
		if (!enterUpdate)
			return;

		// maxCoins must be set before the first Update; if it is left at 0, the limit is reached
		// at once.
		if (num_coins >= maxCoins) {
			MaxCoinsReached ();
			enterUpdate = false;
		}
		else {
			timeCounter += Time.deltaTime;
			if (timeCounter >= timeSpawnCoin) {
				SpawnCoin ();
				SetTimeNextCoin ();
				timeCounter = 0f;
			}
		}
	}

	public void Jump () {
		animator.SetTrigger ("jump");
	}

	void SpawnCoin () {
		GameObject newCoin = Instantiate(coinPrefab) as GameObject;
		newCoin.GetComponent<CoinController>().speed = speedCoins;
		newCoin.transform.parent = coinsGroup.transform;
		// Half the orthographic view width plus one unit places the coin just past the right edge
		// in coinsGroup's local space; for example, size 5 and aspect 1.6 give x = 9.
		newCoin.transform.localPosition = new Vector3 ((mainCamera.orthographicSize * mainCamera.aspect) + 1f, 0, 0);
	}

	void SetTimeNextCoin () {
		timeSpawnCoin = UnityEngine.Random.Range (minTimeCoin, maxTimeCoin);
	}

	void MaxCoinsReached () {
		Destroy (coinsGroup);
		numCoinsLabel.text = "Max " + numCoinsLabel.text;
	}

	public void AddCoin () {
		if (enableGetCoins == true){
			Singleton<SoundManager>.Instance.PlayEffect (SoundManager.EFFECT_INDEX.GET_COIN_BY_MINIGAME, false);
			num_coins++;
			numCoinsLabel.text = num_coins.ToString ();
		}
	}
}
