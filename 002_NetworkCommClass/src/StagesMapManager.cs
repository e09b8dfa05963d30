/*
 * Builds the stage map once the map has loaded, placing one StageIconController button per stage
 * along each world's iTween path, then creating friends' photo frames. Stage ids run consecutively
 * across worlds from 1, and stagesPerWorld, read from the map path items in Start, is the table
 * that turns ids into worlds, path fractions and child indices. Lookups scan this object's
 * children, which are added in stage id order.
 */
using UnityEngine;
using System.Collections.Generic;
using DaikonForge.Tween;

public class StagesMapManager : Singleton<StagesMapManager>{

	[SerializeField] private GameObject StagePrefab;
	[SerializeField] private PhotoFrameManager photoFrameManager_;

	private List<int> stagesPerWorld;

	private int numStages_;

	private bool bCreateComlete;

	void Start () {
		bCreateComlete = false;

		stagesPerWorld = new List<int>();
		// One entry per map path item, in GetMapPath order; that order fixes world numbers
		// starting at 1.
		for(int i = 0; i < StageStateMaster.GetMapPath().Length; i++){
			MapPathItem mapPath = StageStateMaster.GetMapPath()[i].GetComponent<MapPathItem>();
			stagesPerWorld.Add(mapPath.stageCount_);
		}

		Debug.Log("STAGE : " + UserInfoManager.Instance.CurrentStage);
	}

	void Update(){

		if(!bCreateComlete){

			// Polled every frame until MapManager reports the map loaded; bCreateComlete then
			// keeps the map from being built twice.
			if(MapManager.Instance.IsMapLoadComplete()){
				SetNumStages();
				InitStagesMap();

				bCreateComlete = true;

			}

		}
	}

	public void InitStagesMap() {

		CreateStagesMap();
		
		// creates the photo Frames for the friends
		photoFrameManager_.CreatePhotoFrames();
		
	}

	/*!
 * \brief Returns the position of one stage.
 * \param stage number
 * \return the position
 */
	public Vector3 GetPositionStage(int stageId) {

		//途中のステージにいくと原点へ戻る
		if( ScCommValuse.lastStage_ < stageId ){
			// Stages past ScCommValuse.lastStage_ were never created, so their position is the
			// origin.
			return Vector3.zero;
		}

		for(int i = 0; i < this.gameObject.transform.childCount; i++) {
			if(this.gameObject.transform.GetChild(i).gameObject.GetComponent<StageIconController>().idStage_ == stageId) {
				return this.gameObject.transform.GetChild(i).transform.position;
			}
		}
		// An id beyond the total falls back to the child at index numStages_ - 1.
		if (stageId > numStages_)
			return this.gameObject.transform.GetChild(numStages_-1).transform.position;
		CLog.Log("Stage id not found", CLog.LEVEL.ERROR);
		return Vector3.zero;
	}

	/*!
 *  \brief Returns one stage gameobject.
 *  \param stage parameter is number of stage from a world
 *  \return the stage in case of stageId is finded otherwise return null
 */
	public GameObject GetStageMap(int stageId) {
		for(int i = 0; i < this.gameObject.transform.childCount; i++) {
			if(this.gameObject.transform.GetChild(i).gameObject.GetComponent<StageIconController>().idStage_ == stageId) {
				return this.gameObject.transform.GetChild(i).gameObject;
			}
		}
		return null;
	}

	/*!
 *  \brief Returns the percentage of one stage in a world.
 *  \param worldId the is a world, stageId is a stage
 *  \return the value percentage
 */
	public float GetPercentagePath(int worldId, int stageId) {
		// Relies on children being in creation order. With worlds [3, 2], world 2 starts at child
		// 3 and stage 5 is its second child, giving 2 / 2 = 1.0; an id not in the world gives 0.
		int indexWorld = worldId-1;
		int iFirstStage = GetIndexWorldStarts(indexWorld);
		
		for(int i = 0; i < stagesPerWorld[indexWorld]; i++) {
			if(this.gameObject.transform.GetChild(i + iFirstStage).GetComponent<StageIconController>().idStage_ == stageId) {
				return (float)(i+1)/(float)stagesPerWorld[indexWorld];
			}
		}
		return 0;
	}

	/*!
 * \brief Return the actual world
 * \param stageId: parameter is number of stage
 * \return int serial world
 */
	public int SearchWorld(int stageId) {
		int firstStage = 0;
		
		for(int i = 0; i < stagesPerWorld.Count; i++) {
			// Walks cumulative totals: with [3, 2], stage 4 fails 4 <= 3, then passes 4 <= 5, so
			// world 2. Ids of 0 or below land in world 1, and ids past the total log an error and
			// return 0.
			if(stageId <= firstStage+stagesPerWorld[i]) {
				return i+1;
			}
			firstStage += stagesPerWorld[i];
		}
		CLog.Log("World not found", CLog.LEVEL.ERROR);
		return 0;
	}
	private void CreateStagesMap() {
		// Fractions run from 1/n up to 1 within a world, so the last stage sits at the path end:
		// with 3 stages, 1/3, 2/3 and 1.
		int contStages = 1;
		for(int i = 0; i < stagesPerWorld.Count; i++) {
			int iStageInWorld = 1;
			for(int j = 0; j < stagesPerWorld[i]; j++) {
				int idStage = contStages;
				StageStateMaster.State stagestate = StageStateMaster.GetStageState(idStage, 1);
				float percentagePath = (float)iStageInWorld/(float)stagesPerWorld[i];
								
				AddStage(i + 1, percentagePath, idStage, stagestate);
				iStageInWorld++;
				contStages++;

				//最大ステージ設定により破棄
				if( ScCommValuse.lastStage_ <= idStage ){
					// Stops once the id reaches lastStage_, so with lastStage_ 4 and worlds [3, 2]
					// stage 5 is never created.
					return;
				}
			}

		}
	}
	private void AddStage(int worldId, float percentagePath, int idStage, StageStateMaster.State stagestate) {

		// A stage is unlocked when it is at or below the player's current stage.
		bool boolUnlock = UserInfoManager.Instance.CurrentStage >= idStage;
		Vector3 stagepos = GetPositionPathStage(worldId, percentagePath);
		GameObject stageButton = Instantiate(StagePrefab, stagepos, Quaternion.identity) as GameObject;
		stageButton.GetComponent<StageIconController>().InitButton(idStage, stagestate, boolUnlock);
		// Parented in creation order, which the index arithmetic in GetPercentagePath depends on.
		stageButton.transform.parent = this.gameObject.transform;
	}
	private Vector3 GetPositionPathStage(int worldId, float percentagePath) {
		return iTween.PointOnPath(iTweenPath.GetPath("world" + worldId), percentagePath);
	}
	
	/// <summary>
	/// Returns the number of stages in all earlier worlds, or -1 when indexWorld is out of range.
	/// </summary>
	private int GetIndexWorldStarts(int indexWorld) {
		int firstStage = 0;
		
		for(int i = 0; i < stagesPerWorld.Count; i++) {
			if(i == indexWorld) {
				return firstStage;
			}
			firstStage += stagesPerWorld[i];
		}
		CLog.Log("World Start Index not found", CLog.LEVEL.ERROR);
		return -1;
	}

	public int GetNumStages() {

		return numStages_;
	}

	private void SetNumStages() {

		int num = 0;

		// Counts every world's stages, including any past lastStage_ that were not created.
		for(int i = 0; i < stagesPerWorld.Count; i++) {
			num += stagesPerWorld[i];
		}

		numStages_ = num;

	}

	public int CheckNumStage(int stage){

		// Clamps into 1 to numStages_: with 10 stages, 12 gives 10 and 0 gives 1. numStages_ stays
		// 0 until the map is built.
		if( stage > numStages_ )
			return numStages_;

		if(stage <= 0 ){
			return 1;
		}

		return stage;
	}
}
