// Part of the UnityEngine stand-in (replacement): the calls with which the example program and the tests play the engine's part.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Threading;

namespace UnityEngine
{
	public static class EngineHost
	{
		public static void RegisterScene(int buildIndex, string name, Action build)
		{
			EngineLoop.scenes[buildIndex] = new KeyValuePair<string, Action>(name, build);
		}

		public static void ClearScenes()
		{
			EngineLoop.scenes.Clear();
		}

		public static void LoadFirstScene()
		{
			Application.LoadLevel(0);
			Frame();
		}

		public static void Frame()
		{
			EngineLoop.Frame();
		}

		public static void RunFrames(int n)
		{
			for (int i = 0; i < n; i++) EngineLoop.Frame();
		}

		// Runs frames until done() holds or maxFrames ran; while a request is open each frame also waits ~5 ms of real time.
		public static bool RunUntil(Func<bool> done, int maxFrames)
		{
			for (int i = 0; i < maxFrames && !done(); i++)
			{
				EngineLoop.Frame();
				if (EngineLoop.WaitingForNetwork()) Thread.Sleep(5);
			}
			return done();
		}

		public static void Reset()
		{
			EngineLoop.Reset();
		}

		public static void ApplicationPause(bool paused)
		{
			EngineLoop.Broadcast("OnApplicationPause", paused, true);
		}

		// Builds a root object as a scene would hold it: the script's null serialized object fields get blank placeholders,
		// or, when named in views, a copy of that resource view (a value "prefab:<path>", or a field named like a prefab
		// or an "Orin"/"Origin" original, gets the loaded template itself because the code instantiates it). Fields naming
		// the same view share one copy, as parts of one scene object.
		public static GameObject AddSceneObject(Type script, string name = null, IDictionary<string, string> views = null)
		{
			Dictionary<string, GameObject> copies = new Dictionary<string, GameObject>();
			GameObject go = new GameObject(name ?? script.Name);
			go.activeSelf_ = false;
			Component main = go.AddComponent(script);
			foreach (FieldInfo f in EngineCopy.SerializedFields(script))
			{
				if (f.GetValue(main) != null) continue;
				string view;
				object value = views != null && views.TryGetValue(f.Name, out view) ? ViewFor(f, view, go, copies) : Placeholder(f.FieldType, f.Name, go);
				if (value != null) f.SetValue(main, value);
			}
			EngineCopy.FillNulls(main, 0);
			go.SetActive(true);
			return go;
		}

		static object Placeholder(Type type, string name, GameObject owner)
		{
			if (type.IsArray && typeof(Object).IsAssignableFrom(type.GetElementType())) return Array.CreateInstance(type.GetElementType(), 0);
			if (EngineCopy.IsList(type) && typeof(Object).IsAssignableFrom(type.GetGenericArguments()[0])) return Activator.CreateInstance(type);
			if (!typeof(Object).IsAssignableFrom(type) || type.IsAbstract || type == typeof(Object)) return null;
			if (type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type))
			{
				GameObject child = new GameObject(name);
				child.transform.parent = owner.transform;
				if (type == typeof(GameObject)) return child;
				Component c = child.AddComponent(type);
				EngineCopy.FillNulls(c, 0);
				return c;
			}
			Object blank = (Object)EngineAssets.CreateBlank(type);
			blank.name = name;
			return blank;
		}

		static object ViewFor(FieldInfo field, string view, GameObject owner, Dictionary<string, GameObject> copies)
		{
			Type type = field.FieldType;
			// "scene:<name>" is an object the scene already holds (built by an earlier entry of the table).
			if (view.StartsWith("scene:"))
			{
				GameObject held = GameObject.Find(view.Substring(6));
				return held == null || type == typeof(GameObject) ? held : held.GetComponent(type);
			}
			bool template = view.StartsWith("prefab:");
			string path = template ? view.Substring(7) : view;
			// An array of components gets those of the view's children, in order.
			Type element = type.IsArray ? type.GetElementType() : null;
			if (element != null && !typeof(Component).IsAssignableFrom(element)) return null;
			if (!typeof(Object).IsAssignableFrom(element ?? type)) return null;
			if (element == null && type != typeof(GameObject) && !typeof(Component).IsAssignableFrom(type)) return Resources.Load(path, type);
			GameObject prefab = Resources.Load(path) as GameObject;
			if (prefab == null)
			{
				Debug.LogWarning("scene view not found: " + path + " for " + field.Name);
				return Placeholder(type, field.Name, owner);
			}
			string lower = field.Name.ToLowerInvariant();
			GameObject target = prefab;
			if (!template && !lower.Contains("prefab") && !lower.Contains("orin") && !lower.Contains("origin") && !copies.TryGetValue(path, out target))
			{
				Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
				target = EngineCopy.CopyTree(prefab, owner.transform, map, prefab.transform.localPosition, prefab.transform.localRotation);
				copies[path] = target;
			}
			if (type == typeof(GameObject)) return target;
			if (element != null)
			{
				Component[] found = Array.FindAll(target.GetComponentsInChildren<Component>(true), c => element.IsInstanceOfType(c));
				Array items = Array.CreateInstance(element, found.Length);
				Array.Copy(found, items, found.Length);
				return items;
			}
			return target.GetComponent(type) ?? target.GetComponentInChildren(type, true);
		}
	}
}
