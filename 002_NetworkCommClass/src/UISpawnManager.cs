// The game's missing UISpawnManager, rewritten from its callers: a replacement.
using UnityEngine;

/// <summary>
/// Spawns the UI pieces that follow battle units.
/// </summary>
public class UISpawnManager : Singleton<UISpawnManager>
{
	[SerializeField]
	private GameObject guageBarPrefab_;

	/// <summary>
	/// Adds an HP gauge bar under the UI camera that stays over target. The units read it as a
	/// UISlider, so one is added when the prefab has none.
	/// </summary>
	public GameObject GuageBarSpawn( GameObject target )
	{
		GameObject cameraUI = GameObject.FindGameObjectWithTag( "cameraUI" );
		GameObject bar;
		if( guageBarPrefab_ != null && cameraUI != null )
			bar = NGUITools.AddChild( cameraUI, guageBarPrefab_ );
		else
			bar = new GameObject( "GuageBar" );

		if( bar.GetComponent<UISlider>() == null )
			bar.AddComponent<UISlider>();

		FloatingElement floating = bar.GetComponent<FloatingElement>();
		if( floating == null )
			floating = bar.AddComponent<FloatingElement>();
		floating.worldCamera = Camera.main;
		floating.guiCamera = ( cameraUI != null ) ? cameraUI.GetComponent<Camera>() : null;
		floating._target = target;
		floating.Following();
		return bar;
	}
}
