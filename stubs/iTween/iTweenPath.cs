// Stands in for the iTweenPath component of the iTween plug-in; replacement: named paths looked up among the live components.
using System;
using System.Collections.Generic;
using UnityEngine;

public class iTweenPath : MonoBehaviour
{
	public string pathName = "";
	public List<Vector3> nodes = new List<Vector3>();

	static readonly List<iTweenPath> live_ = new List<iTweenPath>();

	void Awake()
	{
		if (!live_.Contains(this))
			live_.Add(this);
	}

	void OnDestroy()
	{
		live_.Remove(this);
	}

	public static Vector3[] GetPath(string requestedName)
	{
		foreach (iTweenPath path in live_) {
			if (path != null && string.Equals(path.pathName, requestedName, StringComparison.OrdinalIgnoreCase))
				return path.nodes.ToArray();
		}
		return null;
	}
}
