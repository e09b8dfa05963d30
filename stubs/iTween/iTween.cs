// Stands in for the iTween plug-in; replacement: MoveTo / ScaleTo / ValueTo run over frames in a component added to the target,
// and paths are Catmull-Rom curves through their nodes (each segment an equal share of the percent).
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Each tween is a component added to the target and stepped in its Update by Time's fixed frame
/// step. Finish and OnDestroy both drop it from running_ and tweens. Far fewer options than
/// iTween's are read: three ease types, and only move, scale and value tweens.
/// </summary>
public class iTween : MonoBehaviour
{
	public enum EaseType
	{
		linear,
		easeOutExpo,
		easeInBack
	}

	enum Kind
	{
		Move,
		Scale,
		Value
	}

	// Argument tables of the tweens started (GameManager clears it between battles).
	public static List<Hashtable> tweens = new List<Hashtable>();

	static readonly List<iTween> running_ = new List<iTween>();

	Kind kind_;
	Hashtable args_;
	string name_;
	float time_ = 1f;
	float delay_;
	bool ignoreTimeScale_;
	EaseType ease_ = EaseType.easeOutExpo;
	Vector3 fromVector_;
	Vector3 toVector_;
	float fromValue_;
	float toValue_;
	float elapsed_;
	bool started_;
	bool stopped_;

	public static Hashtable Hash(params object[] args)
	{
		Hashtable table = new Hashtable();
		for (int i = 0; i + 1 < args.Length; i += 2)
			table[args[i]] = args[i + 1];
		return table;
	}

	public static void MoveTo(GameObject target, Hashtable args)
	{
		Launch(target, args, Kind.Move);
	}

	public static void ScaleTo(GameObject target, Hashtable args)
	{
		Launch(target, args, Kind.Scale);
	}

	public static void ValueTo(GameObject target, Hashtable args)
	{
		Launch(target, args, Kind.Value);
	}

	public static void Stop(GameObject target)
	{
		foreach (iTween tween in running_.ToArray()) {
			if (tween != null && tween.gameObject == target)
				tween.Finish(false);
		}
	}

	public static void StopByName(string name)
	{
		foreach (iTween tween in running_.ToArray()) {
			if (tween != null && tween.name_ == name)
				tween.Finish(false);
		}
	}

	public static void PutOnPath(GameObject target, Vector3[] path, float percent)
	{
		target.transform.position = PointOnPath(path, percent);
	}

	public static Vector3 PointOnPath(Vector3[] path, float percent)
	{
		int count = path.Length;
		if (count == 1)
			return path[0];
		int segments = count - 1;
		percent = Mathf.Clamp01(percent);
		int i = Math.Min((int)Math.Floor(percent * segments), segments - 1);
		float u = percent * segments - i;
		Vector3 p1 = path[i];
		Vector3 p2 = path[i + 1];
		Vector3 p0 = i > 0 ? path[i - 1] : p1 + (p1 - p2);
		Vector3 p3 = i + 2 < count ? path[i + 2] : p2 + (p2 - p1);
		return 0.5f * ((-p0 + 3f * p1 - 3f * p2 + p3) * (u * u * u)
			+ (2f * p0 - 5f * p1 + 4f * p2 - p3) * (u * u)
			+ (-p0 + p2) * u
			+ 2f * p1);
	}

	static void Launch(GameObject target, Hashtable args, Kind kind)
	{
		// A new tween of the same kind replaces the one running on the target.
		foreach (iTween old in running_.ToArray()) {
			if (old != null && old.gameObject == target && old.kind_ == kind)
				old.Finish(false);
		}
		iTween tween = target.AddComponent<iTween>();
		tween.Setup(args, kind);
	}

	void Setup(Hashtable args, Kind kind)
	{
		kind_ = kind;
		args_ = args;
		if (args.Contains("name"))
			name_ = (string)args["name"];
		if (args.Contains("time"))
			time_ = Convert.ToSingle(args["time"]);
		if (args.Contains("delay"))
			delay_ = Convert.ToSingle(args["delay"]);
		if (args.Contains("ignoretimescale"))
			ignoreTimeScale_ = (bool)args["ignoretimescale"];
		if (args.Contains("easetype")) {
			object e = args["easetype"];
			ease_ = e is EaseType ? (EaseType)e : (EaseType)Enum.Parse(typeof(EaseType), e.ToString());
		}
		tweens.Add(args);
		running_.Add(this);
	}

	void Begin()
	{
		started_ = true;
		switch (kind_) {
		case Kind.Move:
			fromVector_ = transform.position;
			// Only "position" is read; the "path", "x", "y", "z" and "islocal" arguments that
			// iTween's MoveTo accepts are ignored here.
			toVector_ = (Vector3)args_["position"];
			break;
		case Kind.Scale:
			fromVector_ = transform.localScale;
			toVector_ = args_.Contains("scale") ? (Vector3)args_["scale"] : fromVector_;
			// A "z" argument, which iTween's ScaleTo honours, is not read here.
			if (args_.Contains("x")) toVector_.x = Convert.ToSingle(args_["x"]);
			if (args_.Contains("y")) toVector_.y = Convert.ToSingle(args_["y"]);
			break;
		case Kind.Value:
			fromValue_ = Convert.ToSingle(args_["from"]);
			toValue_ = Convert.ToSingle(args_["to"]);
			break;
		}
	}

	void Update()
	{
		if (stopped_)
			return;
		elapsed_ += ignoreTimeScale_ ? Time.unscaledDeltaTime : Time.deltaTime;
		if (elapsed_ < delay_)
			return;
		if (!started_)
			Begin();
		float t = time_ > 0f ? Mathf.Clamp01((elapsed_ - delay_) / time_) : 1f;
		Apply(Ease(t));
		if (t >= 1f)
			Finish(true);
	}

	void Apply(float k)
	{
		switch (kind_) {
		case Kind.Move:
			transform.position = fromVector_ + (toVector_ - fromVector_) * k;
			break;
		case Kind.Scale:
			transform.localScale = fromVector_ + (toVector_ - fromVector_) * k;
			break;
		case Kind.Value:
			Send("onupdate", "onupdatetarget", fromValue_ + (toValue_ - fromValue_) * k);
			break;
		}
	}

	void Finish(bool completed)
	{
		if (stopped_)
			return;
		stopped_ = true;
		running_.Remove(this);
		tweens.Remove(args_);
		if (completed)
			Send("oncomplete", "oncompletetarget", args_.Contains("oncompleteparams") ? args_["oncompleteparams"] : null);
		Destroy(this);
	}

	void Send(string methodKey, string targetKey, object value)
	{
		if (!args_.Contains(methodKey))
			return;
		GameObject receiver = args_.Contains(targetKey) ? (GameObject)args_[targetKey] : gameObject;
		if (receiver == null)
			return;
		if (value == null)
			receiver.SendMessage((string)args_[methodKey], SendMessageOptions.DontRequireReceiver);
		else
			receiver.SendMessage((string)args_[methodKey], value, SendMessageOptions.DontRequireReceiver);
	}

	void OnDestroy()
	{
		if (!stopped_) {
			stopped_ = true;
			running_.Remove(this);
			tweens.Remove(args_);
		}
	}

	float Ease(float t)
	{
		switch (ease_) {
		case EaseType.easeOutExpo:
			return t >= 1f ? 1f : 1f - (float)Math.Pow(2.0, -10.0 * t);
		case EaseType.easeInBack:
			const float s = 1.70158f;
			return t * t * ((s + 1f) * t - s);
		default:
			return t;
		}
	}
}
