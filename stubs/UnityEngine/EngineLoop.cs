// Part of the UnityEngine stand-in (replacement): the frame loop's state, the message calls, coroutines, invokes, destroys and scene loads.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Threading;

namespace UnityEngine
{
	internal sealed class InvokeEntry
	{
		public MonoBehaviour owner;
		public string method;
		public float due;
		public float rate;
		public bool cancelled;
	}

	internal static class EngineLoop
	{
		internal static readonly List<GameObject> roots = new List<GameObject>();
		internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
		internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
		internal static readonly List<InvokeEntry> invokes = new List<InvokeEntry>();
		static readonly List<KeyValuePair<Object, float>> destroys = new List<KeyValuePair<Object, float>>();
		internal static readonly SortedDictionary<int, KeyValuePair<string, Action>> scenes = new SortedDictionary<int, KeyValuePair<string, Action>>();
		static readonly Dictionary<(Type, string, int), MethodInfo> methods_ = new Dictionary<(Type, string, int), MethodInfo>();

		internal static int loadedLevel = -1;
		internal static string loadedLevelName = "";
		static int pendingLevel_ = -1;
		static int frameIndex_;
		static double time_;
		static int openRequests_;

		// ---- calls by reflection ----

		internal static MethodInfo FindMethod(Type type, string name, int argCount)
		{
			var key = (type, name, argCount);
			MethodInfo found;
			lock (methods_)
			{
				if (methods_.TryGetValue(key, out found)) return found;
			}
			const BindingFlags flags = BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
			for (Type t = type; t != null && found == null; t = t.BaseType)
			{
				foreach (MethodInfo m in t.GetMethods(flags))
				{
					if (m.Name == name && !m.IsGenericMethodDefinition && m.GetParameters().Length == argCount)
					{
						found = m;
						break;
					}
				}
			}
			lock (methods_)
			{
				methods_[key] = found;
			}
			return found;
		}

		internal static object Invoke(object target, MethodInfo method, object[] args)
		{
			try
			{
				return method.Invoke(target, args);
			}
			catch (TargetInvocationException e)
			{
				Debug.LogException(e.InnerException ?? e);
			}
			catch (Exception e)
			{
				Debug.LogException(e);
			}
			return null;
		}

		internal static object Call(MonoBehaviour mb, string name)
		{
			MethodInfo m = FindMethod(mb.GetType(), name, 0);
			return m == null ? null : Invoke(mb, m, null);
		}

		internal static void Call(MonoBehaviour mb, string name, object arg)
		{
			MethodInfo m = FindMethod(mb.GetType(), name, 1);
			if (m != null) Invoke(mb, m, new[] { arg });
		}

		internal static void SendMessage(GameObject go, string name, object value, bool hasArg, bool requireReceiver)
		{
			bool received = false;
			foreach (Component c in go.components_.ToArray())
			{
				MonoBehaviour mb = c as MonoBehaviour;
				if (mb == null || mb.destroyed_) continue;
				MethodInfo m = hasArg ? FindMethod(mb.GetType(), name, 1) ?? FindMethod(mb.GetType(), name, 0) : FindMethod(mb.GetType(), name, 0);
				if (m == null) continue;
				received = true;
				Invoke(mb, m, m.GetParameters().Length == 1 ? new[] { value } : null);
			}
			if (!received && requireReceiver) Debug.LogError("SendMessage " + name + " has no receiver!");
		}

		// ---- activation ----

		internal static void Awaken(MonoBehaviour mb)
		{
			if (mb.awoken_ || mb.destroyed_) return;
			mb.awoken_ = true;
			behaviours.Add(mb);
			Call(mb, "Awake");
			if (mb.enabled_ && !mb.destroyed_ && mb.gameObject_.activeInHierarchy) Call(mb, "OnEnable");
		}

		internal static void ActiveChanged(GameObject go, bool was)
		{
			bool now = go.activeInHierarchy;
			if (was == now) return;
			if (now) Activate(go);
			else Deactivate(go);
		}

		internal static void Activate(GameObject go)
		{
			foreach (Component c in go.components_.ToArray())
			{
				MonoBehaviour mb = c as MonoBehaviour;
				if (mb == null || mb.destroyed_) continue;
				if (!go.activeInHierarchy) return;
				if (!mb.awoken_) Awaken(mb);
				else if (mb.enabled_) Call(mb, "OnEnable");
			}
			foreach (Transform child in go.transform.children_.ToArray())
				if (child.gameObject_.activeInHierarchy) Activate(child.gameObject_);
		}

		static void Deactivate(GameObject go)
		{
			foreach (Component c in go.components_.ToArray())
			{
				MonoBehaviour mb = c as MonoBehaviour;
				if (mb == null || mb.destroyed_ || !mb.awoken_) continue;
				StopCoroutines(mb, r => true);
				if (mb.enabled_) Call(mb, "OnDisable");
			}
			foreach (Transform child in go.transform.children_.ToArray())
				if (child.gameObject_.activeSelf_) Deactivate(child.gameObject_);
		}

		internal static List<GameObject> AllSceneObjects()
		{
			List<GameObject> list = new List<GameObject>();
			foreach (GameObject root in roots.ToArray()) Collect(root, list);
			return list;
		}

		static void Collect(GameObject go, List<GameObject> list)
		{
			list.Add(go);
			foreach (Transform child in go.transform.children_) Collect(child.gameObject_, list);
		}

		internal static Object FindObjectOfType(Type type)
		{
			foreach (GameObject go in AllSceneObjects())
			{
				if (!go.activeInHierarchy) continue;
				if (type.IsInstanceOfType(go)) return go;
				foreach (Component c in go.components_)
					if (type.IsInstanceOfType(c) && !c.destroyed_) return c;
			}
			return null;
		}

		// ---- coroutines ----

		internal static Coroutine StartCoroutine(MonoBehaviour mb, IEnumerator routine, string methodName)
		{
			if (routine == null) throw new NullReferenceException("StartCoroutine: routine is null");
			if (mb.destroyed_ || mb.gameObject_ == null || !mb.gameObject_.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + mb.name + "' is inactive!");
				return null;
			}
			Coroutine c = new Coroutine();
			c.owner_ = mb;
			c.root_ = routine;
			c.methodName_ = methodName;
			c.stack_.Push(routine);
			coroutines.Add(c);
			Step(c);
			return c;
		}

		internal static IEnumerator CallForRoutine(MonoBehaviour mb, string name, object value)
		{
			Type t = mb.GetType();
			MethodInfo m = value == null ? FindMethod(t, name, 0) ?? FindMethod(t, name, 1) : FindMethod(t, name, 1) ?? FindMethod(t, name, 0);
			if (m == null || !typeof(IEnumerator).IsAssignableFrom(m.ReturnType))
			{
				Debug.LogError("Coroutine '" + name + "' couldn't be started!");
				return null;
			}
			return Invoke(mb, m, m.GetParameters().Length == 1 ? new[] { value } : null) as IEnumerator;
		}

		internal static void StopCoroutines(MonoBehaviour mb, Predicate<Coroutine> match)
		{
			foreach (Coroutine c in coroutines)
				if (c.owner_ == (object)mb && match(c)) c.done_ = true;
		}

		static void Step(Coroutine c)
		{
			while (!c.done_)
			{
				if (c.stack_.Count == 0)
				{
					c.done_ = true;
					return;
				}
				IEnumerator top = c.stack_.Peek();
				bool moved;
				try
				{
					moved = top.MoveNext();
				}
				catch (Exception e)
				{
					Debug.LogException(e);
					c.done_ = true;
					return;
				}
				if (c.done_) return;
				if (!moved)
				{
					c.stack_.Pop();
					continue;
				}
				object y = top.Current;
				if (y is IEnumerator)
				{
					c.stack_.Push((IEnumerator)y);
					continue;
				}
				c.wait_ = y;
				c.resumeFrame_ = frameIndex_ + 1;
				WaitForSeconds w = y as WaitForSeconds;
				if (w != null) c.resumeTime_ = (float)time_ + w.seconds_;
				return;
			}
		}

		static bool Ready(Coroutine c)
		{
			if (frameIndex_ < c.resumeFrame_) return false;
			object y = c.wait_;
			if (y is WaitForSeconds) return (float)time_ >= c.resumeTime_;
			if (y is WWW) return ((WWW)y).isDone;
			if (y is Coroutine) return ((Coroutine)y).done_;
			return true;
		}

		static void RunCoroutines(bool endOfFrame)
		{
			foreach (Coroutine c in coroutines.ToArray())
			{
				if (c.done_) continue;
				if (!Object.Alive(c.owner_) || !c.owner_.gameObject_.activeInHierarchy)
				{
					c.done_ = true;
					continue;
				}
				if ((c.wait_ is WaitForEndOfFrame) != endOfFrame) continue;
				if (endOfFrame || Ready(c)) Step(c);
			}
		}

		// WWW calls these around each request so that RunUntil gives the network real time.
		internal static void RequestStarted()
		{
			Interlocked.Increment(ref openRequests_);
		}

		internal static void RequestFinished()
		{
			Interlocked.Decrement(ref openRequests_);
		}

		internal static bool WaitingForNetwork()
		{
			if (Volatile.Read(ref openRequests_) > 0) return true;
			foreach (Coroutine c in coroutines)
			{
				WWW w = c.wait_ as WWW;
				if (!c.done_ && w != null && !w.isDone) return true;
			}
			return false;
		}

		// ---- invokes ----

		internal static void AddInvoke(MonoBehaviour mb, string name, float delay, float rate)
		{
			InvokeEntry e = new InvokeEntry();
			e.owner = mb;
			e.method = name;
			e.due = (float)time_ + delay;
			e.rate = rate;
			invokes.Add(e);
		}

		internal static void CancelInvokes(MonoBehaviour mb, string name)
		{
			foreach (InvokeEntry e in invokes)
				if (e.owner == (object)mb && (name == null || e.method == name)) e.cancelled = true;
			invokes.RemoveAll(e => e.cancelled);
		}

		static void RunInvokes()
		{
			foreach (InvokeEntry e in invokes.ToArray())
			{
				if (e.cancelled) continue;
				if (!Object.Alive(e.owner)) e.cancelled = true;
				if (e.cancelled || (float)time_ < e.due) continue;
				if (e.rate > 0f) e.due = Math.Max(e.due + e.rate, (float)time_);
				else e.cancelled = true;
				MethodInfo m = FindMethod(e.owner.GetType(), e.method, 0);
				if (m == null) Debug.LogError("Trying to Invoke method: " + e.owner.GetType().Name + "." + e.method + " couldn't be called.");
				else Invoke(e.owner, m, null);
			}
			invokes.RemoveAll(e => e.cancelled);
		}

		// ---- destroy ----

		internal static void ScheduleDestroy(Object obj, float delay)
		{
			destroys.Add(new KeyValuePair<Object, float>(obj, (float)time_ + Math.Max(0f, delay)));
		}

		internal static void DestroyNow(Object obj)
		{
			if (!Object.Alive(obj)) return;
			GameObject go = obj as GameObject;
			Component comp = obj as Component;
			if (go != null)
			{
				if (!go.inScene_) return;
				if (go.activeInHierarchy) Deactivate(go);
				List<GameObject> tree = new List<GameObject>();
				Collect(go, tree);
				foreach (GameObject g in tree)
					foreach (Component c in g.components_.ToArray())
						if (c is MonoBehaviour && ((MonoBehaviour)c).awoken_ && !c.destroyed_) Call((MonoBehaviour)c, "OnDestroy");
				foreach (GameObject g in tree)
				{
					g.destroyed_ = true;
					foreach (Component c in g.components_)
					{
						c.destroyed_ = true;
						if (c is MonoBehaviour) StopCoroutines((MonoBehaviour)c, r => true);
					}
				}
				Transform p = go.transform.parent_;
				if (p != null) p.children_.Remove(go.transform);
				else roots.Remove(go);
			}
			else if (comp != null)
			{
				if (comp is Transform)
				{
					Debug.LogError("Destroying the transform component is not allowed; destroy the GameObject instead.");
					return;
				}
				if (comp.gameObject_ == null || !comp.gameObject_.inScene_) return;
				MonoBehaviour mb = comp as MonoBehaviour;
				if (mb != null && mb.awoken_)
				{
					StopCoroutines(mb, r => true);
					if (mb.enabled_ && mb.gameObject_.activeInHierarchy) Call(mb, "OnDisable");
					Call(mb, "OnDestroy");
				}
				comp.destroyed_ = true;
				comp.gameObject_.components_.Remove(comp);
			}
			else
			{
				obj.destroyed_ = true;
			}
		}

		static void RunDestroys()
		{
			if (destroys.Count == 0) return;
			KeyValuePair<Object, float>[] due = destroys.FindAll(d => d.Value <= (float)time_).ToArray();
			destroys.RemoveAll(d => d.Value <= (float)time_);
			foreach (KeyValuePair<Object, float> d in due) DestroyNow(d.Key);
		}

		// ---- scenes ----

		internal static void RequestLoad(int index)
		{
			if (!scenes.ContainsKey(index))
			{
				Debug.LogError("Level " + index + " is not in the scene table");
				return;
			}
			pendingLevel_ = index;
		}

		static void LoadPending()
		{
			if (pendingLevel_ < 0) return;
			int level = pendingLevel_;
			pendingLevel_ = -1;
			foreach (GameObject root in roots.ToArray())
				if (!root.keep_) DestroyNow(root);
			loadedLevel = level;
			loadedLevelName = scenes[level].Key;
			Debug.Log("Loading level " + level + " (" + loadedLevelName + ")");
			try
			{
				scenes[level].Value();
			}
			catch (Exception e)
			{
				Debug.LogException(e);
			}
			foreach (MonoBehaviour mb in behaviours.ToArray())
				if (!mb.destroyed_ && mb.gameObject_.activeInHierarchy) Call(mb, "OnLevelWasLoaded", level);
		}

		// ---- the frame ----

		static void Pass(string name)
		{
			foreach (MonoBehaviour mb in behaviours.ToArray())
			{
				if (mb.destroyed_ || !mb.enabled_ || !mb.gameObject_.activeInHierarchy) continue;
				if (name == "Start")
				{
					if (mb.started_) continue;
					mb.started_ = true;
					IEnumerator routine = Call(mb, "Start") as IEnumerator;
					if (routine != null && !mb.destroyed_ && mb.gameObject_.activeInHierarchy) StartCoroutine(mb, routine, null);
				}
				else if (mb.started_)
				{
					Call(mb, name);
				}
			}
		}

		/// <summary>
		/// Each frame runs the FixedUpdate pass exactly once, while Unity runs FixedUpdate on a
		/// fixed timestep, zero or more times per frame. The FixedUpdate pass also comes before the
		/// Start pass and skips behaviours that have not started, so a behaviour's first
		/// FixedUpdate comes one frame after its Start. In Unity, Start runs before the first
		/// FixedUpdate.
		/// </summary>
		internal static void Frame()
		{
			LoadPending();
			frameIndex_++;
			Pass("FixedUpdate");
			Rigidbody2D.Step();
			Rigidbody2D.Touch();
			Pass("Start");
			Pass("Update");
			RunInvokes();
			Animator.Step();
			RunCoroutines(false);
			Pass("LateUpdate");
			RunCoroutines(true);
			RunDestroys();
			time_ += Time.deltaTime;
			Time.time_ = (float)time_;
			Time.frameCount_++;
			behaviours.RemoveAll(mb => mb.destroyed_);
			coroutines.RemoveAll(c => c.done_);
			LoadPending();
		}

		// OnApplicationPause / OnApplicationQuit to every live behaviour of an active object.
		internal static void Broadcast(string name, object arg, bool hasArg)
		{
			foreach (MonoBehaviour mb in behaviours.ToArray())
			{
				if (mb.destroyed_ || !mb.gameObject_.activeInHierarchy) continue;
				if (hasArg) Call(mb, name, arg);
				else Call(mb, name);
			}
		}

		internal static void Reset()
		{
			foreach (GameObject root in roots.ToArray()) DestroyNow(root);
			roots.Clear();
			behaviours.Clear();
			coroutines.Clear();
			invokes.Clear();
			destroys.Clear();
			pendingLevel_ = -1;
			loadedLevel = -1;
			loadedLevelName = "";
			frameIndex_ = 0;
			time_ = 0;
			Time.time_ = 0f;
			Time.frameCount_ = 0;
			Time.timeScale = 1f;
			EngineAssets.Clear();
			PlayerPrefs.ResetForHost();
		}
	}
}
