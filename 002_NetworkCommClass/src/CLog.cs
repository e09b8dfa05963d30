using UnityEngine;


public static class CLog
{
	public enum LEVEL {
		ERROR   = 0,
		WARNING = 1,
		NORMAL  = 2,
		TEST    = 3,
	}

	public static void Log( string str, LEVEL level = LEVEL.NORMAL  )
	{
		#if UNITY_EDITOR
		string logStr = "";
		switch( level )
		{
		case LEVEL.ERROR:	logStr = "<color=#FF0000><ERROR!!!> "; break;
		case LEVEL.WARNING:	logStr = "<color=#FFFF00><Warning!> "; break;
		case LEVEL.NORMAL:	logStr = "<color=#00FF00><Normal> "; break;
		case LEVEL.TEST:	logStr = "<color=#00FFFF><Test> "; break;
		default: break;
		}
		logStr = logStr + "\t"+str+"</color>";

		Debug.Log( logStr );
		#endif
	}
}
