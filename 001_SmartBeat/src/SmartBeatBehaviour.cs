/*
 * Starts SmartBeat when the component wakes, passing the key and an enabled flag, then applies
 * feature settings and forwards application pause changes to it.
 */
using UnityEngine;

namespace SmartBeat
{
	public class SmartBeatBehaviour : MonoBehaviour {
		//APP KEY
		private const string APP_KEY = "YOUR_SMARTBEAT_APP_KEY";

		void Awake () {
			// Keeps this object across scene loads, so pause changes keep reaching SmartBeat.
			DontDestroyOnLoad (this);
			SmartBeat.init(APP_KEY, enabled());
			Debug.Log("SmartBeat.init");
			init ();
		}

		void init () {

		// 1. 启用截图功能，截图为发生异常或用户上传反馈时触发
		SmartBeat.enableScreenshot();

		// 2. 启用日志功能
		SmartBeat.enableLog();

		// 3. 开启Debug日志
		// 值为logtag, 该tag将用于过滤Debug日志
		SmartBeat.enableDebugLog("LogTag");

		// 4. 重定向日志
		SmartBeat.enableLogRedirect("Unity");
		}
		
		/// <summary>
		/// Always returns true, so init always receives true.
		/// </summary>
		bool enabled () { 
			bool value = true; 
			return value; 
		}
		
		void OnApplicationPause (bool pauseStatus)  {
			SmartBeat.onPause(pauseStatus);
		}
	}
}
