using UnityEngine;

/// <summary>
/// Holds a stage count for one map path object.
/// </summary>
public class MapPathItem : MonoBehaviour 
{
	public int stageCount_;
}
