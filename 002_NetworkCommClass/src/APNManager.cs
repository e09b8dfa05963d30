/*
 * Empty singleton with only a public no-argument constructor and no behaviour.
 */
using UnityEngine;

public class APNManager : Singleton<APNManager>
{
		public APNManager ()
		{
		}
}
