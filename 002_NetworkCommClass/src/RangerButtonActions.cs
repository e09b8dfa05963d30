using UnityEngine;

/// <summary>
/// Test panel that adds and removes sample rangers under RangersGroup and shows the count.
/// </summary>
public class RangerButtonActions : MonoBehaviour {
    public GameObject RangersGroup;
	public GameObject RangerPrefab;

    public float rangeSpawn;
    public UILabel label;

    private int numRangers;

    /// <summary>
    /// Use this for initialization
    /// </summary>
    void Start () {
        numRangers = 0;
        label.text = numRangers.ToString();
	}

    /// <summary>
    /// add a Ranger with random X position    
    /// </summary>
    public void AddRangerAction()
    {
        // X is random within ±rangeSpawn; Y is fixed at -5.
        Vector3 spawnLocation = new Vector3(Random.Range(-rangeSpawn,rangeSpawn),-5,0);

        GameObject newRanger = Instantiate(RangerPrefab, spawnLocation, Quaternion.identity) as GameObject;
        newRanger.transform.parent = RangersGroup.transform;
        numRangers++;
        label.text = numRangers.ToString();
      
    }
    /// <summary>
    ///  delete the last Ranger in the transform  
    /// </summary>
    public void DeleteRangerAction()
    {
        // The count tracks changes made through this panel. Children added or destroyed by other
        // code make it differ from childCount.
        if (RangersGroup.transform.childCount > 0)
        {
            int lastRanger = RangersGroup.transform.childCount - 1;
            Destroy(RangersGroup.transform.GetChild(lastRanger).gameObject);
            numRangers--;
            label.text = numRangers.ToString();
        }     
    }

    /// <summary>
    /// delete all current Ranger    
    /// </summary>
    public void ResetRangers()
    {
        // Runs backwards from the last child, though Destroy takes effect only at the end of the
        // frame.
        for (int i = RangersGroup.transform.childCount - 1; i >= 0; i--)
        {
            Destroy(RangersGroup.transform.GetChild(i).gameObject);
        }
        numRangers = 0;
        label.text = numRangers.ToString();
    }
}
