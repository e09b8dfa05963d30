/*
 * Rebuilds a row of star objects for a rarity grade: it clears the grid's children, adds stars,
 * and asks the grid to reposition shortly after.
 */
using UnityEngine;

public class RareGradeObject : MonoBehaviour {

	UIGrid grid;
	public GameObject gradePrefab;

	// Use this for initialization
	void Start () {
	
	}
	
	void ClearChildItem()
	{
		if (grid != null) {
			
			int childNum = grid.transform.childCount;
			
			for( int i=0;i<childNum;i++){
				
				// Destroy is deferred to the end of the frame, so childCount and the indexes stay
				// valid through the loop.
				Destroy( grid.transform.GetChild(i).gameObject);
			}
		}
	}
	public void InitGrade( int grade)
	{
		gameObject.SetActive( true);

		grid = GetComponent<UIGrid>();

		ClearChildItem ();

		// 星
		if (grade <= 4) {
			for (var i=0; i< grade; ++i) {

					var obj = GameObject.Instantiate (gradePrefab) as GameObject;
					obj.transform.parent = gameObject.transform;
					obj.transform.localScale =new Vector3(1.0f,1.0f,1.0f);
					obj.transform.localPosition = new Vector3( 0.0f,0.0f,0.0f);
			}
		} else { 
			
			int star = 0;
			if( grade > 5){
				star = 5 - grade;
			}

			var rare = NGUITools.AddChild( grid.gameObject, gradePrefab);
			var sprite = rare.GetComponent<UISprite>();
			
			sprite.spriteName = "star_rainbow";
			sprite.MakePixelPerfect();

			for (var i=0; i< star; ++i) {
				var obj = NGUITools.AddChild( grid.gameObject, gradePrefab);
			}
		}
		
		Invoke ("InvokeReposition", 0.01f);
	}

	void InvokeReposition()
	{
		grid.repositionNow = true;
	}
	// Update is called once per frame
	void Update () {
	
	}
}
