// Stands in for UnityEngine's yield instructions and Coroutine (replacement: the frame loop honours them).
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class YieldInstruction
	{
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float seconds_;

		public WaitForSeconds(float seconds)
		{
			seconds_ = seconds;
		}
	}

	public sealed class WaitForEndOfFrame : YieldInstruction
	{
	}

	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour owner_;
		internal IEnumerator root_;
		internal string methodName_;
		internal readonly Stack<IEnumerator> stack_ = new Stack<IEnumerator>();
		internal object wait_;
		internal int resumeFrame_;
		internal float resumeTime_;
		internal bool done_;

		internal Coroutine() { }
	}
}
