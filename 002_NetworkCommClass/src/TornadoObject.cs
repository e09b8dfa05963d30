/*
 * Sweeps a pooled tornado across the stage and carries the opposing team's moveable units with it.
 * InitTornado freezes those units, flags the side whose tornado it is, focuses the camera on the
 * whole stage and starts an iTween move; Update then clamps units to the tornado's x every frame,
 * and the tween's completion callback clears the flag, resumes animations, returns the object to
 * "OtherPool" and reverts the camera.
 */
using UnityEngine;

public class TornadoObject : MonoBehaviour {

    private UnitManager enemyTeam_;

    private int direction;
    private bool isPlayerTornado = true;

    public TornadoObject()
    {
    }

	public void InitTornado(UnitManager enemyTeam, Vector3 from , Vector3 to)
	{
        float delayTime = 1.5f;
        float doTime = 1.5f;

        enemyTeam_ = enemyTeam;

		transform.position = from;

        // After a 1.5 s delay the tornado moves linearly for 1.5 s; iTween calls OnCompelteTornado
        // by name when done, so that method name must stay as spelled.
        iTween.MoveTo(this.gameObject, iTween.Hash("position", to, "time", doTime, "delay", delayTime, "easetype", iTween.EaseType.linear, "oncomplete", "OnCompelteTornado"));

        float tempDella = to.x - from.x;

        if (tempDella > 0)
        {
            direction = 1;
        }
        else
        {
            direction = -1;
        }

        SetInfoTornado(tempDella);

        // Each moveable unit needs an "Animation" child holding an AnimationController; its tween
        // animation stops, the unit is forced IDLE and its animation pauses until the tornado
        // completes.
        foreach (Unit unit in enemyTeam_.GetUnitList())
        {
            MoveableUnit tempMU = unit.GetComponent<MoveableUnit>();

            if (tempMU != null)
            {
                Transform tempT = tempMU.transform.FindChild("Animation");
                AnimationController tempAC = tempT.GetComponent<AnimationController>();

                TweenAnimationController tempTAC = tempAC.GetComponent<TweenAnimationController>();

                if (tempTAC != null)
                {
                    tempTAC.StopAnimation();
                }

                tempMU.ForceState(MoveableUnit.UNIT_LOGIC_STATE.IDLE);
                tempAC.PauseTornado();
            }
        }

        GameObject.Find("CameraController").GetComponent<CameraController>().FocusStageAll(null);
	}

    private void SetInfoTornado(float value)
    {
        // A rightward tornado marks the player's unit manager, any other the enemy's;
        // isPlayerTornado records which one to clear later.
        if (value > 0)
        {
            Singleton<GameManager>.Instance.GetPlayerUnitManager().isTornadoActive = true;
            isPlayerTornado = true;
        }
        else
        {
            Singleton<GameManager>.Instance.GetEnemyUnitManager().isTornadoActive = true;
            isPlayerTornado = false;
        }
    }


    private void ResetInfoTornado()
    {
        if (isPlayerTornado)
        {
            Singleton<GameManager>.Instance.GetPlayerUnitManager().isTornadoActive = false;
        }
        else
        {
            Singleton<GameManager>.Instance.GetEnemyUnitManager().isTornadoActive = false;
        }
    }

    void Update()
    {
        // Units on the side the tornado came from are pulled to its x, so they are carried along:
        // moving right with the tornado at x=2, a unit at 1.5 is set to x=2 with y and z kept;
        // units ahead are untouched.
        foreach (MoveableUnit unit in enemyTeam_.GetMoveableUnitList())
        {
            if (direction < 0)
            {
                if (unit.GetPosition().x > this.transform.position.x)
                {
                  unit.transform.position = new Vector3(this.transform.position.x,unit.transform.position.y,unit.transform.position.z);
                }
            }
            else
            {
                if (unit.GetPosition().x < this.transform.position.x)
                {
                    unit.transform.position = new Vector3(this.transform.position.x, unit.transform.position.y, unit.transform.position.z);
                }
            }
        }
    }

    private void OnCompelteTornado()
    {
        ResetInfoTornado();

        foreach (Unit unit in enemyTeam_.GetUnitList())
        {
            MoveableUnit tempMU = unit.GetComponent<MoveableUnit>();

            if (tempMU != null)
            {
                Transform tempT = tempMU.transform.FindChild("Animation");
                AnimationController tempAC = tempT.GetComponent<AnimationController>();
                // Only the animation is resumed; the IDLE state forced at the start is left to the
                // unit's own logic.
                tempAC.ResumeTornado();
            }
        }

        PathologicalGames.PoolManager.Pools["OtherPool"].Despawn(this.transform);
        GameObject.Find("CameraController").GetComponent<CameraController>().FocusStageAllRevert(null);
    }
}
