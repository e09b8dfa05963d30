using UnityEngine;

/// <summary>
/// Flies in a straight two-point path. Only the end x follows the target afterwards, so the height
/// stays the one fixed at launch.
/// </summary>
public class DirectMissile : Missile {

	//Curve variables.
	Vector3[] path_;
	float timeAnimation_;
	float distance_;
	float arrivalTimeDistance_;
	
	[SerializeField]
	private bool allowMissilRotation;
	private static int numShot;
	
	// Update is called once per frame
	void Update () {
		if(!startUpdate) return;
		
		timeAnimation_ += Time.deltaTime * scaleTime;
		
		if(targetUnit_ != null)
		{
			path_[path_.Length-1].x = targetUnit_.GetPosition().x - (off_position_attack.x * this.direction_);
		}
		iTween.PutOnPath(gameObject, path_, Mathf.Clamp01(timeAnimation_));
		if(timeAnimation_ > 1.0f)
		{
			startUpdate = false;	
			OnCompleteMovement();
		}
	}
	
	//Calculate the angle in 2D from vector3
	Quaternion CalculateAngle(float direction, Vector3 destPosition)
	{
		// The angle is taken from up. For rightward missiles it is mirrored, and the -90 turns it
		// into the sprite's facing.
		float angle = Vector3.Angle(destPosition - transform.position, Vector3.up);
		if(direction > 0) 
		{
			angle = angle + 180;
			angle = angle * -1;
		}
		
		return Quaternion.AngleAxis(angle-90, Vector3.forward);
	}
	
	protected override void InitMissilType(){
		
		this.CheckEffect23();
		
		//start position for missile
		path_ = new Vector3[2];
		path_[0] = gameObject.transform.position;
		
		Vector3 targetMissile = Vector3.zero;
        Transform effectTransform = MomoUtil.GetChildTransformResursive(targetUnit_.gameObject, "centerAnimation");
        // The aim depends on the hit type. Down-hits and the listed ids aim at the target
        // position. Center-hits aim at "centerAnimation" when it exists. Any other case flies
        // level at the missile's own height.
        if(this.hitPosition_ == HitPosition.BODY_DOWN || this.IsMeteorMissile())
        {
            targetMissile = targetUnit_.GetPosition();	
		} else if(this.hitPosition_ == HitPosition.BODY_CENTER && effectTransform != null)
		{
            targetMissile = new Vector3(effectTransform.position.x, effectTransform.position.y, effectTransform.position.z);
        } else
        {
            targetMissile = new Vector3(targetUnit_.GetPosition().x, this.gameObject.transform.position.y, this.gameObject.transform.position.z);
		}
		
		//if the direction of the missile is to the right we increase the x axe, otherwise we decrease
		path_[1] = new Vector3(targetMissile.x - (off_position_attack.x * this.direction_),
				 targetMissile.y, targetMissile.z);

		//if want to define the arrival time based on distance we calc distance
		distance_ = Vector3.Distance(this.gameObject.transform.position, targetUnit_.GetPosition());
		//if variable is true we use a variable time unless we use the default time
		if(!variableTime) 
		{
			arrivalTimeDistance_ = arrivalTime;
		} else {
			arrivalTimeDistance_ = (distance_/rangeAttack_) * arrivalTime;
		}
		
		//need to calculate the scale time to perfom the animation time
		scaleTime = 1.0f/arrivalTimeDistance_;
		
		//need to calc the angle from gameobject to targetMissile position
		if(this.allowMissilRotation) this.transform.rotation = this.CalculateAngle(direction_, targetUnit_.GetPosition());
		
		timeAnimation_ = 0;
		startUpdate = true;
	}

    private bool IsMeteorMissile()
    {
        return missileId == 3 || missileId == 17 || missileId == 40 ? true : false;
    }
	
	protected override void OnCompleteMovement(){

		//if the layer was missile we need to put back its layer before despawn object
		UpdateLayerMissil();	

		// Stops any iTween still running on the object before it may be pooled.
		iTween.Stop(gameObject);
		
		if(hasEndEffect) {
			ShowEndEffect();
		} else {
			SelectTypeDamage();
			
			DespawnObject();
		}
		
	}
	
	/// <summary>
	/// numShot is static, so id 23 shots from every DirectMissile share one counter and alternate
	/// between the two colors.
	/// </summary>
	void CheckEffect23(){
		if(missileId == 23){
			numShot++;
			if(numShot % 2 == 1){
				colorParticleSystem = Color.green;
				((SpriteRenderer)transform.FindChild("animation").GetComponent<SpriteRenderer>()).color = Color.green;
			} else {
				colorParticleSystem = new Color(1, 151/255f, 222/255f);
				((SpriteRenderer)transform.FindChild("animation").GetComponent<SpriteRenderer>()).color = new Color(1, 151/255f, 222/255f);
			}
			
			if(numShot > 10000)
				numShot = 0;
		}
	}
}
