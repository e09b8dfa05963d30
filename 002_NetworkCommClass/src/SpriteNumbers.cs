/*
 * Shows an integer as digit sprites under this object. CreateImageArea loads the digit sheet, sets
 * the local height to 2, or 3 for the player unit, and builds one sprite per digit on the first
 * call only; later calls only move the object. Non-player numbers are green, shrunk to 0.6 and
 * mirrored on x.
 */
using UnityEngine;

public class SpriteNumbers : MonoBehaviour {
	Sprite[] spriteSheet_;
	bool previouslyCreated = false;
	public void CreateImageArea(int value, int layer, int depth, bool isPlayerUnit)
	{
		// Digit d uses sprite index d of this sheet, loaded again on every call.
		spriteSheet_ = Resources.LoadAll<Sprite>("Sprites/Map/numbers/numbers");
		if(!isPlayerUnit)
		    gameObject.transform.localPosition = new Vector3(gameObject.transform.localPosition.x,2f,0);
		else
			gameObject.transform.localPosition = new Vector3(gameObject.transform.localPosition.x,3f,0);
		
	    if(!previouslyCreated)
	    {	
			string stringValue = value.ToString ();
			GameObject parentGroupNumbers = new GameObject ("groupNumbers");
			{
				for (int i = 0; i < stringValue.Length; i++) {
					GameObject newNumber = CreateSpriteNumber (stringValue [i].ToString (), layer, depth, isPlayerUnit);
					newNumber.transform.parent = parentGroupNumbers.transform;
					// The group still sits at the world origin, so world and local match: for 42,
					// "4" is at 0 and "2" one "4"-width right.
					if (i > 0) {
						GameObject objBack = parentGroupNumbers.transform.GetChild (i - 1).gameObject;
						SpriteRenderer rendererBack = objBack.GetComponent<SpriteRenderer> ();
						newNumber.transform.localPosition = new Vector3 (objBack.transform.position.x + rendererBack.bounds.size.x, objBack.transform.position.y, 0);
					}
				}
			}
			parentGroupNumbers.transform.parent = this.gameObject.transform;
			parentGroupNumbers.transform.localPosition = Vector3.zero;
			previouslyCreated = true;

			if(!isPlayerUnit)
			{									
				// The negative x scale mirrors the digits.
				parentGroupNumbers.transform.localScale = new Vector3(-parentGroupNumbers.transform.localScale.x*0.6f, parentGroupNumbers.transform.localScale.y*0.6f, parentGroupNumbers.transform.localScale.z);
			}
		}
	}
	
	GameObject CreateSpriteNumber(string nameNumber, int layer, int depth, bool isPlayerUnit)
	{	
		GameObject spriteTmp = new GameObject (nameNumber);
		
		SpriteRenderer rendererTmp = spriteTmp.AddComponent<SpriteRenderer>();
		// A negative value's "-" character makes int.Parse throw.
		rendererTmp.sprite = spriteSheet_[int.Parse (nameNumber)];
		rendererTmp.sortingOrder = depth;
		rendererTmp.sortingLayerID = layer;
		if(!isPlayerUnit)
		  rendererTmp.color = Color.green;

		return spriteTmp;
	}
}
