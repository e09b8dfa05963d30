using UnityEngine;

/// <summary>
/// Flies along a three-point iTween path that arcs up by trajectoryHeight and turns from fromAngle
/// to toAngle over the flight.
/// </summary>
public class CurveMissile : Missile {
	
	//Curve variables.
	[Header("Trayectory")]
	[SerializeField]
	private float trajectoryHeight;
	
	private Vector3[] path_;
	private float timeAnimation_;
	private float arrivalTimeDistance_;
	private float distance_;
	
	[SerializeField]
	private float middlePointPositionPercentage = 0.5f;
	
	[SerializeField]
	private float increaseFromAngle = 1.25f;
	
	[SerializeField]
	private float increaseToAngle = 0.75f;
	
	private float fromAngle;
	private float toAngle;
	
	// Update is called once per frame
	void Update () {
		if(!startUpdate) return;
		
		// timeAnimation_ is flight progress, where 1 means arrived. scaleTime is 1 divided by the
		// arrival time.
		timeAnimation_ += Time.deltaTime * scaleTime;
		
		if(targetUnit_ != null)
			{
			// The end point follows the target every frame, so a moving target is still hit.
			path_[path_.Length-1] = new Vector3(targetUnit_.GetPosition().x - (off_position_attack.x * targetUnit_.direction),
				 targetUnit_.GetPosition().y - off_position_attack.y, targetUnit_.GetPosition().z);
			}
		
		transform.rotation = Quaternion.Slerp(Quaternion.Euler(0,0,this.fromAngle), Quaternion.Euler(0,0,this.toAngle), timeAnimation_);
		
		
		iTween.PutOnPath(gameObject, path_, Mathf.Clamp01(timeAnimation_));
		
		// The strict test lets the last frame sit at the clamped end (1) before the hit is
		// applied.
		if(timeAnimation_ > 1.0f)
		{
			startUpdate = false;
			OnCompleteMovement();
		}
	}
	
	protected override void InitMissilType(){
		startUpdate = true;
		timeAnimation_ = 0;
		
		//we define 3 positions in the trajectory
		path_ =  new Vector3[3];
		
		//if want to define the arrival time based on distance we calc distance
		distance_ = Vector3.Distance(this.gameObject.transform.position, targetUnit_.GetPosition());
		//we normalize the distance into 0 and 1
		float normalizedDistance = Mathf.Clamp01(distance_/rangeAttack_);
		// The arc height grows with range use. For example, at half of rangeAttack_ the missile
		// rises half of trajectoryHeight.
		float heightDistribuited = trajectoryHeight * normalizedDistance;
		
		//if variable is true we use a variable time unless we use the default time
		if(!variableTime) 
		{
			arrivalTimeDistance_ = arrivalTime;
		} else {
			// For example, distance 2, range 4 and arrivalTime 1 give 0.5 s. A distance of 0 gives
			// a time of 0, so scaleTime becomes infinite and the missile lands on its first
			// Update.
			arrivalTimeDistance_ = (distance_/rangeAttack_) * arrivalTime;
		}
		
			
		//need to calculate the scale time to perfom the animation time
		scaleTime = 1.0f/arrivalTimeDistance_;
		
		//we set the start rotation
		gameObject.transform.rotation = Quaternion.AngleAxis(0, Vector3.forward);
		
		//we calc the trajectory, including when the target is in a different vertical.
		//This prevents the target is behind the missile and return to the target in a different axis
		path_[0] = this.gameObject.transform.position;
		
		path_[1] = Vector3.Lerp(this.gameObject.transform.position, targetUnit_.GetPosition(), this.middlePointPositionPercentage) + (Vector3.up * heightDistribuited);
		path_[2] = new Vector3(targetUnit_.GetPosition().x - (off_position_attack.x * targetUnit_.direction),
				 targetUnit_.GetPosition().y - off_position_attack.y, targetUnit_.GetPosition().z);
		
		//We need calc the angle in order to increase the time and change the rotation to adapt the 
		//curve trayectory
		if(this.direction_ > 0)
		{
			// Multiplying the angles exaggerates the tilt, so the nose points up at launch and
			// down at impact. The signs flip for leftward flight.
			this.fromAngle = Vector3.Angle(path_[1] - this.gameObject.transform.position, Vector3.right) * this.increaseFromAngle;
			this.toAngle = Vector3.Angle(path_[2] - path_[1], Vector3.right) * -this.increaseToAngle;
		} else {
			this.fromAngle = Vector3.Angle(path_[1] - this.gameObject.transform.position, Vector3.left) * -this.increaseFromAngle;
			this.toAngle = Vector3.Angle(path_[2] - path_[1], Vector3.left) *  this.increaseToAngle;
		}
	}
	
	/// <summary>
	/// The layer is restored before despawn so the pooled object comes back on its usual layer.
	/// </summary>
	protected override void OnCompleteMovement(){
		
		//if the layer was missile we need to put back its layer before despawn object
		UpdateLayerMissil();	
		
		if(hasEndEffect) {
			ShowEndEffect();
		} else {
			SelectTypeDamage();
			
			DespawnObject();
		}
		
		
	}
}
