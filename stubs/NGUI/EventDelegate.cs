// NGUI replacement: EventDelegate, a stored call (a callback, or a target, a method name and its stored arguments) run by Execute (replacement).
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

[Serializable]
public class EventDelegate
{
	public delegate void Callback();

	// An argument stored with the call, as the inspector sets it (e.g. the button object itself).
	[Serializable]
	public class Parameter
	{
		/// <summary>
		/// Only the object itself is passed as the argument; this stub's Parameter has no field
		/// name, unlike NGUI's, which can also pass a field or property read from obj.
		/// </summary>
		public UnityEngine.Object obj;
	}

	[SerializeField] private MonoBehaviour mTarget;
	[SerializeField] private string mMethodName;
	[SerializeField] private Parameter[] mParameters;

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
		if (mTarget != null && !string.IsNullOrEmpty(mMethodName)
			&& (mCachedCallback == null || !ReferenceEquals(mCachedCallback.Target, mTarget)))
			mCachedCallback = Find(mTarget, mMethodName, mParameters);
		if (mCachedCallback == null) return false;
		mCachedCallback();
		return true;
	}

	private static Callback Find(MonoBehaviour target, string name, Parameter[] parameters)
	{
		int count = parameters == null ? 0 : parameters.Length;
		for (Type t = target.GetType(); t != null; t = t.BaseType)
		{
			MethodInfo mi = Array.Find(t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly),
				m => m.Name == name && m.GetParameters().Length == count);
			if (mi == null) continue;
			if (count == 0 && mi.ReturnType == typeof(void)) return (Callback)Delegate.CreateDelegate(typeof(Callback), target, mi);
			object[] args = count == 0 ? null : Array.ConvertAll(parameters, p => (object)p.obj);
			return delegate { mi.Invoke(target, args); };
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
