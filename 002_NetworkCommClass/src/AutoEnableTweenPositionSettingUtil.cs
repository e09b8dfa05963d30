/*
 * When the object starts, one end of its TweenPosition becomes the object's current local position
 * and the tween is enabled. The other end is given the current x (VERTICAL) or y (HORIZON), so the
 * tween moves the object along the other axis only.
 */
using UnityEngine;

public class AutoEnableTweenPositionSettingUtil : MonoBehaviour {
	
	public enum FROM_TO{
		FROM,TO
	}
	
	public enum DIR{
		VERTICAL,
		HORIZON
	}
	
	public FROM_TO setfromto = FROM_TO.FROM;
	public DIR setDir = DIR.VERTICAL;


	// Use this for initialization
	void Start () {

		if(setfromto == FROM_TO.FROM)
		{
			GetComponent<TweenPosition>().from = transform.localPosition;

			Vector3 to = GetComponent<TweenPosition>().to;
			
			GetComponent< TweenPosition >().enabled = true;
			
			// For example, with HORIZON, a local position of (10, 50) and a to value of (200, 0),
			// to becomes (200, 50), so the motion is horizontal. The z value is left as it is.
			switch(setDir)
			{
				case DIR.HORIZON:
				to.y = transform.localPosition.y;
      	break;
 
				case DIR.VERTICAL:
				to.x = transform.localPosition.x;
				break;
			}
		
			GetComponent<TweenPosition>().to = to;

		}else{

			GetComponent<TweenPosition>().to = transform.localPosition;

			Vector3 from = GetComponent<TweenPosition>().from;
			
			
			GetComponent< TweenPosition >().enabled = true;
			
			switch(setDir)
			{
				case DIR.HORIZON:
				from.y = transform.localPosition.y;
				break;
				
				case DIR.VERTICAL:
				from.x = transform.localPosition.x;
				break;
			}
			
			GetComponent<TweenPosition>().from = from;
		}		
	}
}
