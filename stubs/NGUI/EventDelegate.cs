// NGUI replacement: EventDelegate, a stored call (a callback, or a target, a method name and its arguments) run by Execute (replacement).
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.ExceptionServices;
using UnityEngine;

[Serializable]
public class EventDelegate
{
	public delegate void Callback();

	[SerializeField] private MonoBehaviour mTarget;
	[SerializeField] private string mMethodName;
	[SerializeField] private Parameter[] mParameters;

	// An argument of the stored call, as a view sets it: the object passed (a button passing itself).
	[Serializable]
	public class Parameter
	{
		public UnityEngine.Object obj;
	}

	public bool oneShot = false;

	[NonSerialized] private Callback mCachedCallback;

	public EventDelegate(Callback call) { Set(call); }

	public MonoBehaviour target
	{
		get { return mTarget; }
		set { mTarget = value; mCachedCallback = null; }
	}

	public bool isEnabled
	{
		get
		{
			if (mTarget == null) return mCachedCallback != null && !(mCachedCallback.Target is MonoBehaviour);
			return mTarget.enabled;
		}
	}

	private void Set(Callback call)
	{
		mCachedCallback = call;
		mTarget = call == null ? null : call.Target as MonoBehaviour;
		mMethodName = call == null ? null : call.Method.Name;
	}

	// A copied object's delegate keeps the target and name; the method is found again on the new target.
	public bool Execute()
	{
		if (mTarget != null && mParameters != null && mParameters.Length > 0) return Invoke();
		if (mTarget != null && !string.IsNullOrEmpty(mMethodName)
			&& (mCachedCallback == null || !ReferenceEquals(mCachedCallback.Target, mTarget)))
			mCachedCallback = Find(mTarget, mMethodName);
		if (mCachedCallback == null) return false;
		mCachedCallback();
		return true;
	}

	private bool Invoke()
	{
		object[] args = new object[mParameters.Length];
		for (int i = 0; i < args.Length; i++) args[i] = mParameters[i] == null ? null : mParameters[i].obj;
		for (Type t = mTarget.GetType(); t != null; t = t.BaseType)
		{
			foreach (MethodInfo mi in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
			{
				if (mi.Name != mMethodName || mi.GetParameters().Length != args.Length) continue;
				try { mi.Invoke(mTarget, args); }
				catch (TargetInvocationException e) { ExceptionDispatchInfo.Capture(e.InnerException).Throw(); }
				return true;
			}
		}
		Debug.LogError("EventDelegate: no method " + mMethodName + " with " + args.Length + " arguments on " + mTarget.GetType().Name);
		return false;
	}

	private static Callback Find(MonoBehaviour target, string name)
	{
		for (Type t = target.GetType(); t != null; t = t.BaseType)
		{
			MethodInfo mi = t.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
			if (mi == null) continue;
			if (mi.ReturnType == typeof(void)) return (Callback)Delegate.CreateDelegate(typeof(Callback), target, mi);
			return delegate { mi.Invoke(target, null); };
		}
		Debug.LogError("EventDelegate: no method " + name + " on " + target.GetType().Name);
		return null;
	}

	private bool Matches(Callback call)
	{
		if (call == null) return false;
		if (call.Target is MonoBehaviour) return ReferenceEquals(mTarget, call.Target) && mMethodName == call.Method.Name;
		return mCachedCallback == call;
	}

	public static void Execute(List<EventDelegate> list)
	{
		if (list == null) return;
		for (int i = 0; i < list.Count; )
		{
			EventDelegate del = list[i];
			if (del == null) { list.RemoveAt(i); continue; }
			if (del.isEnabled) del.Execute();
			if (i >= list.Count || list[i] != del) continue;
			if (del.oneShot) { list.RemoveAt(i); continue; }
			++i;
		}
	}

	public static EventDelegate Add(List<EventDelegate> list, Callback callback) { return Add(list, callback, false); }

	public static EventDelegate Add(List<EventDelegate> list, Callback callback, bool oneShot)
	{
		if (list == null || callback == null) return null;
		foreach (EventDelegate del in list)
			if (del != null && del.Matches(callback)) return del;
		EventDelegate ed = new EventDelegate(callback);
		ed.oneShot = oneShot;
		list.Add(ed);
		return ed;
	}
}
