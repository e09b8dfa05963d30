/*
 * A Unity component whose public fields carry build choices: debug flag, log level, resource
 * source, target server, asset bundle use and version.
 */
using UnityEngine;

public class BuildSetting : MonoBehaviour {
	public bool 		bDebug_;
	
	public LOG_LEVEL 	logLevel_;
	public RESOURCE		resource_;
	
	public string		otherDefine_;
	public SERVER		server_;
	public bool			bUseAssetBundle_;
	public string		version_;
	
	/// <summary>
	/// Values count up from NONE = 0 in declared order, so levels can be compared numerically.
	/// </summary>
	public enum LOG_LEVEL {
		NONE = 0,
		ERROR,
		WARNING,
		NORMAL,
		TEST
	}
	
	public enum RESOURCE {
		LOCAL_TEMP = 0,
		LOCAL_ASSETBUNDLE,
		WEB_ASSETBUNDLE
	}
	
	public enum SERVER {
		DEVELOP_SERVER = 0,
		TEST_SERVER,
		STAGING_SERVER,
		PRODUCTION_SERVER
	}
}
