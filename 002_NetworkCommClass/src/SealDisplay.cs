using UnityEngine;

public class SealDisplay : DisplayBase
{
	[SerializeField]UILabel sealLabel_;
							
	private int seal_;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	public void SetSeal( int seal)
	{
		seal_ = seal;
		// Groups thousands with commas, e.g. 12345 gives "12,345", and 0 gives "0".
		string seal_string = string.Format("{0:#,###0}", seal_);	
		sealLabel_.text = seal_string;
	}
}
