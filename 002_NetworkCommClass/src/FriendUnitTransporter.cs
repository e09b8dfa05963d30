/*
 * Carries a unit through the air and drops it near the front line. InitTransporter parents the
 * unit to this object and holds it in IDLE_REPEAT. It builds a four-point path from a spot 10 left
 * of and 7.5 above the unit's own tower to a landing point, then starts moving after the given
 * delay. Each frame, Update re-aims the last path point and moves along the path with iTween. On
 * arrival, UnitLanding hands the unit back to the unit pool and destroys the transporter.
 */
using UnityEngine;
using PathologicalGames;

public class FriendUnitTransporter : MonoBehaviour
{
	private const float defaultTargetTime = 2f;
	private const float defaultTargetDistance = 20f;

	[SerializeField]
	private GameObject destroyEffectOb_;

	private MoveableUnit targetUnit_;

	private UnitManager    enemyTeamManager;
	private Vector3[] moveRoute;
	private float     curTime;
	private float     targetTime;
	private bool      bMoveStart;


	public void InitTransporter( MoveableUnit targetUnit , float delay = 0.0f )
	{
		if( targetUnit == null )
		{
			CLog.Log( "FriendUnitTransporter InitTransporter, null object" , CLog.LEVEL.ERROR );
			return;
		}

		this.targetUnit_ = targetUnit;
		this.targetUnit_.ForceState( MoveableUnit.UNIT_LOGIC_STATE.IDLE_REPEAT );

		this.targetUnit_.transform.parent = transform;
		this.targetUnit_.transform.localPosition = Vector3.zero;

		// The enemy manager must be set before CalculateLandingPositon, which reads it.
		enemyTeamManager = Singleton<GameManager>.Instance.GetAnotherUnitManager( targetUnit_.GetTeamManager() );
		Vector3 startPos = targetUnit_.GetTeamManager().GetTowerUnit().transform.position + Vector3.left * 10.0f + Vector3.up * 7.5f;
		startPos.z = 0.0f;

		Vector3 endPos = CalculateLandingPositon(targetUnit_);

		moveRoute = new Vector3[ 4 ];
		// The middle points sit at 0%, 40% and 65% of the way in x but 5%, 20% and 80% in y, and
		// all have z of 0.
		moveRoute[ 0 ] = new Vector3( Mathf.Lerp( startPos.x , endPos.x , 0.0f ) , Mathf.Lerp( startPos.y , endPos.y , 0.05f ) , 0 );
		moveRoute[ 1 ] = new Vector3( Mathf.Lerp( startPos.x , endPos.x , 0.4f ) , Mathf.Lerp( startPos.y , endPos.y , 0.2f ) , 0 );
		moveRoute[ 2 ] = new Vector3( Mathf.Lerp( startPos.x , endPos.x , 0.65f ) , Mathf.Lerp( startPos.y , endPos.y , 0.8f ) , 0 );
		moveRoute[ 3 ] = endPos;

		transform.position = moveRoute[ 0 ];
		curTime = 0.0f;

		// Flight time scales with distance at 2 seconds per 20 units; for example, 30 units apart
		// gives 3 seconds.
		targetTime = defaultTargetTime * ( ( Vector3.Distance( startPos , endPos ) ) / defaultTargetDistance );
		Invoke( "InvokeMoveStart" , delay );

	}

	void Start()
	{
		TrailRenderer trailRenderer = transform.FindChild( "Trail" ).GetComponent<TrailRenderer>();

		trailRenderer.sortingLayerName = "Units2";
		trailRenderer.sortingOrder = 99;

		// The trail sorts at 99 and the landing effect at 101, both on Units2.
		ParticleRenderer particleRenderer = destroyEffectOb_.GetComponent<ParticleRenderer>();
		particleRenderer.sortingLayerName = "Units2";
		particleRenderer.sortingOrder = 101;
	}

	void InvokeMoveStart()
	{
		bMoveStart = true;
	}

	/// <summary>
	/// The candidate spot is the enemy team's closest unit, offset by the carried unit's
	/// attack_range to the left or right. The side is chosen by whether that enemy is right of the
	/// transporter's current position. The candidate is used only if it is nearer the own tower
	/// than the own team's closest unit; otherwise the unit lands on that friend's position.
	/// </summary>
	Vector3 CalculateLandingPositon( MoveableUnit unit )
	{
		Unit closest = enemyTeamManager.GetClosestUnit();
		Unit targetFriendCloset = targetUnit_.GetTeamManager().GetClosestUnit();

		Vector3 friendClosestUnitPosition = targetFriendCloset.GetPosition();
		Vector3 endPosition = closest.GetPosition();
		//enemy지역
		if(endPosition.x - transform.position.x > 0 )
		{
			Vector3 pos = Vector3.left * (float)targetUnit_.GetUnitInfo().attack_range + endPosition;

			float dist1 = Vector3.Distance( pos , targetUnit_.GetTeamManager().GetTowerUnit().GetPosition() );
			float dist2 = Vector3.Distance( friendClosestUnitPosition , targetUnit_.GetTeamManager().GetTowerUnit().GetPosition() );

			if( dist1 < dist2 )
			{
				return pos;
			}
			else
			{
				return friendClosestUnitPosition;
			}
		}
		else
		{
			//friend지역
			Vector3 pos = Vector3.right * (float)targetUnit_.GetUnitInfo().attack_range + endPosition;

			float dist1 = Vector3.Distance( pos , targetUnit_.GetTeamManager().GetTowerUnit().GetPosition() );
			float dist2 = Vector3.Distance( friendClosestUnitPosition , targetUnit_.GetTeamManager().GetTowerUnit().GetPosition() );


			if( dist1 < dist2 )
			{
				return pos;
			}
			else
			{
				return friendClosestUnitPosition;
			}

		}
	}

	void Update()
	{
		if( targetUnit_ == null || !bMoveStart )
			return;

		curTime += Time.deltaTime;
		// Recomputed every frame so the landing point follows the units as they move.
		moveRoute[ 3 ] = CalculateLandingPositon(targetUnit_);

		if( curTime / targetTime < 1 )
			transform.position = iTween.PointOnPath( moveRoute , curTime / targetTime );
		else
		{
			// Landing happens once the elapsed time reaches targetTime.
			UnitLanding();
		}
	}

	void UnitLanding()
	{
		// Reparenting to the UnitPool object releases the unit before this transporter is
		// destroyed.
		targetUnit_.transform.parent = PoolManager.Pools[ "UnitPool" ].gameObject.transform;
		targetUnit_.ForceState( MoveableUnit.UNIT_LOGIC_STATE.MOVE );
		Instantiate( destroyEffectOb_ , gameObject.transform.localPosition , Quaternion.identity );
		Destroy( gameObject );
	}
}
