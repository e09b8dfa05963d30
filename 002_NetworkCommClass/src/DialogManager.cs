/*
 * Keeps a stack of NGUI dialogs as children of a camera object inside one persistent dialog UI,
 * which is created once in Awake. AddDialog loads a dialog prefab by name from Resources and
 * places it on the camera. It gives the dialog a panel depth ten steps above the previous one and
 * puts a mask panel just below it. The lookup and close methods rebuild a list from the camera's
 * current children on every call and match them by the DlgName and DlgDepth that DialogBase
 * reports. The camera's child list is therefore the only record of open dialogs. Awake must run
 * before any other method, since they all read cameraTransform_.
 */
using UnityEngine;
using System.Collections.Generic;



public class DialogManager : Singleton<DialogManager>
{
	/*************************************
	private members
	*************************************/
	static int increaseDepth_;
	/// <summary>
	/// Parent of every open dialog, taken in Awake from the child named DialogCamera of the
	/// instantiated main UI.
	/// </summary>
	Transform cameraTransform_;
	
	/*************************************
	public methods
	**************************************/
	void Awake()
	{
		// The manager and its dialog UI survive scene loads, so dialogs opened before a load stay
		// on the camera.
		DontDestroyOnLoad( gameObject );
		GameObject tmpDialog = Instantiate( DialogSetting.Instance.DialogMainUI ) as GameObject;
		tmpDialog.transform.parent = transform;
		cameraTransform_ = tmpDialog.transform.FindChild( "DialogCamera" ).transform;
	}
		
	public T AddDialog<T>( string dialogName, string comment = null, DialogBase.DialogCallback callback = null, Dialog.Option option = Dialog.Option.NONE ) where T : Component
	{
		GameObject tmpDialog = AddDialog( dialogName, comment, callback, option );
		T tmpComp = tmpDialog.GetComponent<T>();
		return tmpComp;
	}
	
	/// <summary>
	/// Returns the new dialog, or null with a warning when Resources has no prefab at
	/// Dialog/&lt;dialogName&gt;. The close and time-scale options are applied before the prefab is
	/// loaded, so they take effect even when the load fails.
	/// </summary>
	public GameObject AddDialog( string dialogName, string comment = null, DialogBase.DialogCallback callback = null, Dialog.Option option = Dialog.Option.NONE )
	{
		Resources.UnloadUnusedAssets();
		// With no dialog open the depth sequence starts over, so the next dialog gets depth 0.
		if( cameraTransform_.childCount == 0 )
			increaseDepth_ = 0;
		
		List<GameObject> tmpList = new List<GameObject>();
		for( int i = 0; i < cameraTransform_.childCount; i++ )
		{
			tmpList.Add( cameraTransform_.GetChild( i ).gameObject );
		}
		
		
		if( ( option & Dialog.Option.CLOSE_ALL_DLG ) == Dialog.Option.CLOSE_ALL_DLG )
			CloseAll();
			
		if( ( option & Dialog.Option.CLOSE_PREV_DLG ) == Dialog.Option.CLOSE_PREV_DLG )
			CloseTopDialog( false );
		
	
		// Registers a time scale of 0 under the key "dialog" with TimeScaleController.
		if( ( option & Dialog.Option.STOP_TIME_SCAIL ) == Dialog.Option.STOP_TIME_SCAIL )
			TimeScaleController.AddTimeScale( "dialog", 0.0f );
			
		
		GameObject tmpDialog;
		GameObject obj = Resources.Load( "Dialog/" + dialogName ) as GameObject;
		if( obj != null )
		{
			tmpDialog = NGUITools.AddChild( cameraTransform_.gameObject, obj );
			// Depths step by ten per dialog. The third dialog since a reset gets 20 and its mask
			// gets 19, so each mask sits under its own dialog but above the previous dialog at 10.
			int tmpDepth = increaseDepth_ * 10;
			tmpDialog.GetComponent<UIPanel>().depth = tmpDepth;
			GameObject dialogMask = NGUITools.AddChild( tmpDialog.gameObject, DialogSetting.Instance.DialogMask );
			dialogMask.GetComponent<UIPanel>().depth = tmpDepth - 1;
			// Without BLACK_MASK the mask keeps the prefab's own look; with it, the Mask texture
			// becomes half-transparent black at the mask's depth.
			if( ( option & Dialog.Option.BLACK_MASK ) == Dialog.Option.BLACK_MASK )
			{
				dialogMask.transform.FindChild( "Mask" ).GetComponent<UITexture>().color = new Color( 0.0f, 0.0f, 0.0f, 0.5f );
				dialogMask.transform.FindChild( "Mask" ).GetComponent<UITexture>().depth = tmpDepth - 1;
			}
			// DialogBase receives the depth and name that the lookup and close methods later read
			// back as DlgDepth and DlgName.
			tmpDialog.GetComponent<DialogBase>().SetDialog( tmpDepth, dialogName, comment, callback, option );
			increaseDepth_++;
		}
		else
		{
			CLog.Log( "Not Found Dialog : " + dialogName, CLog.LEVEL.WARNING );
			return null;
		}
		
		return tmpDialog;
	}
	
	// ダイアログの取得
	public GameObject[] GetDialogs( string dialogName )
	{
		// Returns null when no dialog is open, but an empty array when dialogs are open and none
		// has this name; the results follow the camera's child order.
		if( cameraTransform_.childCount == 0 )
			return null;;
		
		List<GameObject> allDialogList = new List<GameObject>();
		for( int i = 0; i < cameraTransform_.childCount; i++ )
			allDialogList.Add( cameraTransform_.GetChild( i ).gameObject );

		//dlgNameで絞る
		List<GameObject> resDlgList = new List<GameObject>();
		for( int i = 0; i < allDialogList.Count; i++){
			if( dialogName == allDialogList[i].GetComponent<DialogBase>().DlgName ){
				resDlgList.Add( allDialogList[i] );
			}
		}
		return resDlgList.ToArray();
	}
	
	// ダイアログの取得 (one)
	public T GetDialog<T>( string dialogName ) where T : Component
	{
		// Returns null when no dialog matches; otherwise returns the requested component on the
		// top matching dialog, which may itself be null.
		GameObject selObje = GetDialog( dialogName );
		if( selObje == null )
			return (T)(Component)null;
		
		T selObjc = selObje.GetComponent<T>();
		return selObjc;
	}
	
	/// <summary>
	/// Among the dialogs with this name, returns the one with the highest DlgDepth, for example the
	/// one at 30 over the one at 10; returns null when none matches.
	/// </summary>
	public GameObject GetDialog( string dialogName )
	{
		if( cameraTransform_.childCount == 0 )
			return null;;
		
		List<GameObject> allDialogList = new List<GameObject>();
		for( int i = 0; i < cameraTransform_.childCount; i++ )
			allDialogList.Add( cameraTransform_.GetChild( i ).gameObject );
		
		int selectGoIndex = 0;
		int depth = 0;
		bool exist = false;
		for( int i = 0; i < allDialogList.Count; i++ )
		{
			if( dialogName == allDialogList[i].GetComponent<DialogBase>().DlgName )
			{
				// The strict comparison keeps the first of several equal depths.
				if( depth < allDialogList[i].GetComponent<DialogBase>().DlgDepth )
				{
					depth = allDialogList[i].GetComponent<DialogBase>().DlgDepth; // top dialog only
					selectGoIndex = i;
				}
				exist = true;
			}
		}
		
		if( !exist )
			return null;
		else
			return allDialogList[selectGoIndex];
	}
	
	/// <summary>
	/// Closes every dialog with this name, not only the top one.
	/// </summary>
	public void CloseDialog( string dialogName, bool bAnimation = true )
	{
		if( cameraTransform_.childCount == 0 )
			return;;
		
		List<GameObject> allDialogList = new List<GameObject>();
		for( int i = 0; i < cameraTransform_.childCount; i++ )
			allDialogList.Add( cameraTransform_.GetChild( i ).gameObject );
		
		for( int i = 0; i < allDialogList.Count; i++ )
		{
			if( dialogName == allDialogList[i].GetComponent<DialogBase>().DlgName )
				allDialogList[i].GetComponent<DialogBase>().Close( bAnimation );
		}
	}
	
	/// <summary>
	/// Closes the dialog with the highest DlgDepth; AddDialog's CLOSE_PREV_DLG option calls this
	/// without animation.
	/// </summary>
	public void CloseTopDialog( bool bAnimation = true )
	{
		if( cameraTransform_.childCount == 0 )
			return;;
		
		List<GameObject> allDialogList = new List<GameObject>();
		for( int i = 0; i < cameraTransform_.childCount; i++ )
			allDialogList.Add( cameraTransform_.GetChild( i ).gameObject );
		
		int selectGoIndex = 0;
		int depth = 0;
		// Both depth and selectGoIndex start at 0, so with depths 0, 10 and 20 the child at 20 is
		// chosen, and when no depth exceeds 0 the first child is closed.
		for( int i = 0; i < allDialogList.Count; i++ )
		{
			if( depth < allDialogList[i].GetComponent<DialogBase>().DlgDepth )
			{
				depth = allDialogList[i].GetComponent<DialogBase>().DlgDepth; // top dialog only
				selectGoIndex = i;
			}
		}
		allDialogList[selectGoIndex].GetComponent<DialogBase>().Close( bAnimation );
	}
	
	// 全消去
	public void CloseAll( bool bAnimation = false )
	{
		// Unlike the other close methods, animation is off by default here; AddDialog's
		// CLOSE_ALL_DLG option uses that default.
		if( cameraTransform_.childCount == 0 )
			return;;
		
		// Copying the children first means the loop walks a fixed snapshot even if Close changes
		// the camera's children.
		List<GameObject> allDialogList = new List<GameObject>();
		for( int i = 0; i < cameraTransform_.childCount; i++ )
			allDialogList.Add( cameraTransform_.GetChild( i ).gameObject );
		
		for( int i = 0; i < allDialogList.Count; i++ )
		{
			allDialogList[i].GetComponent<DialogBase>().Close( bAnimation );
		}
	}
}
