// Stands in for UnityEngine.Resources (replacement: reads the game's resources as JSON files beside the running assembly).
//
// Resources/<path>.json holds one asset, or a JSON array of assets (LoadAll returns them all, Load the first):
//   an asset:  {"type": "NetworkSetting", "name": "...", ...its fields}   (a ScriptableObject, a TextAsset {"type":"TextAsset","text":"..."}, ...)
//   a prefab:  {"name": "...", "active": true, "tag": "...", "layer": 0,
//               "components": [{"type": "DefaultOk", ...its fields}], "children": [{same form}, ...]}
// A field whose type is a UnityEngine.Object (GameObject, a Component, an asset) holds a STRING:
//   inside a prefab, a child path ("Mask", "Panel/Label"; "" is the prefab's root object), where "Panel#OptionDlg"
//   picks that component of the object (a button's onClick target: {"target": "#OptionDlg", "methodName": "OnBack"});
//   with the prefix "res:", another resource path ("res:Dialog/DefaultOk") - an asset field may omit the prefix.
// Arrays and lists of such fields are arrays of strings. Other fields (numbers, strings, enums by name or number,
// nested [Serializable] classes, arrays) are filled as plain JSON; a script's own field named "type" or "name" is
// written "@type" / "@name". Types are found by simple name (the game's first).
// Resources/<path>.txt is read as a TextAsset. A loaded prefab is an inactive template outside the scene.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using Newtonsoft.Json.Linq;

namespace UnityEngine
{
	public static class Resources
	{
		public static Object Load(string path)
		{
			return EngineAssets.Load(path, null);
		}

		public static Object Load(string path, Type systemTypeInstance)
		{
			return EngineAssets.Load(path, systemTypeInstance);
		}

		public static T Load<T>(string path) where T : Object
		{
			return EngineAssets.Load(path, typeof(T)) as T;
		}

		public static Object[] LoadAll(string path)
		{
			return EngineAssets.LoadAll(path, typeof(Object)).ToArray();
		}

		public static T[] LoadAll<T>(string path) where T : Object
		{
			List<Object> all = EngineAssets.LoadAll(path, typeof(T));
			T[] result = new T[all.Count];
			for (int i = 0; i < all.Count; i++) result[i] = (T)all[i];
			return result;
		}

		// Assets stay valid after unloading in Unity (their data reloads on use); nothing needs freeing here.
		public static void UnloadAsset(Object assetToUnload)
		{
		}

		/// <summary>
		/// Does nothing here and returns void; Unity's version frees assets that nothing references
		/// and returns an AsyncOperation.
		/// </summary>
		public static void UnloadUnusedAssets()
		{
		}
	}

	internal static class EngineAssets
	{
		static readonly Dictionary<string, List<Object>> cache_ = new Dictionary<string, List<Object>>(StringComparer.OrdinalIgnoreCase);
		static readonly Dictionary<string, Object> blanks_ = new Dictionary<string, Object>(StringComparer.OrdinalIgnoreCase);

		static string Root { get { return Path.Combine(AppContext.BaseDirectory, "Resources"); } }

		internal static void Clear()
		{
			cache_.Clear();
			blanks_.Clear();
		}

		static bool IsSceneType(Type t)
		{
			return t == typeof(GameObject) || typeof(Component).IsAssignableFrom(t);
		}

		internal static Object Load(string path, Type type)
		{
			if (path == null) return null;
			path = path.Replace('\\', '/').Trim('/');
			List<Object> found = Read(path);
			if (found != null)
			{
				foreach (Object o in found)
				{
					Object match = Match(o, type);
					if (match != null) return match;
				}
			}
			// Where nothing matches, this stub returns a cached blank asset named after the path:
			// a Texture2D for an untyped path under Texture/ or Sprites/, otherwise an instance of
			// the requested non-scene type. Unity's Resources.Load returns null when no asset is
			// found.
			if (type == null)
				return path.StartsWith("Texture/") || path.StartsWith("Sprites/") ? Blank(path, typeof(Texture2D)) : null;
			if (type == typeof(Object) || IsSceneType(type)) return null;
			if (type.IsAbstract)
			{
				if (!type.IsAssignableFrom(typeof(Texture2D))) return null;
				type = typeof(Texture2D);
			}
			return Blank(path, type);
		}

		static Object Match(Object o, Type type)
		{
			if (type == null || type.IsInstanceOfType(o)) return o;
			GameObject go = o as GameObject;
			if (go != null && typeof(Component).IsAssignableFrom(type)) return go.GetComponent(type);
			return null;
		}

		internal static List<Object> LoadAll(string path, Type type)
		{
			path = path.Replace('\\', '/').Trim('/');
			List<Object> result = new List<Object>();
			List<Object> found = Read(path);
			if (found == null)
			{
				string dir = FindPath(path, true);
				if (dir == null) return result;
				found = new List<Object>();
				List<string> files = new List<string>(Directory.GetFiles(dir, "*.json", SearchOption.AllDirectories));
				files.Sort(StringComparer.Ordinal);
				foreach (string file in files)
				{
					string rel = Path.GetRelativePath(Root, file).Replace('\\', '/');
					List<Object> one = Read(rel.Substring(0, rel.Length - 5));
					if (one != null) found.AddRange(one);
				}
			}
			foreach (Object o in found)
			{
				Object match = Match(o, type);
				if (match != null) result.Add(match);
			}
			return result;
		}

		static Object Blank(string path, Type type)
		{
			string key = path + "|" + type.FullName;
			Object blank;
			if (!blanks_.TryGetValue(key, out blank))
			{
				blank = (Object)CreateBlank(type);
				blank.name = path.Substring(path.LastIndexOf('/') + 1);
				blanks_[key] = blank;
			}
			return blank;
		}

		// A blank instance of an asset type; a type with only sized constructors gets 2 for each int (a 2x2 texture).
		internal static object CreateBlank(Type type)
		{
			try
			{
				return Activator.CreateInstance(type, true);
			}
			catch (MissingMethodException)
			{
			}
			ConstructorInfo best = null;
			foreach (ConstructorInfo c in type.GetConstructors(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
				if (best == null || c.GetParameters().Length < best.GetParameters().Length) best = c;
			ParameterInfo[] ps = best.GetParameters();
			object[] args = new object[ps.Length];
			for (int i = 0; i < ps.Length; i++)
			{
				Type pt = ps[i].ParameterType;
				args[i] = pt == typeof(int) ? 2 : pt.IsValueType ? Activator.CreateInstance(pt) : null;
			}
			return best.Invoke(args);
		}

		// Finds a file or folder under Root, ignoring case as Unity does.
		static string FindPath(string relative, bool folder)
		{
			string exact = Path.Combine(Root, relative);
			if (folder ? Directory.Exists(exact) : File.Exists(exact)) return exact;
			string current = Root;
			if (!Directory.Exists(current)) return null;
			string[] parts = relative.Split('/');
			for (int i = 0; i < parts.Length; i++)
			{
				bool last = i == parts.Length - 1;
				string next = null;
				foreach (string entry in last && !folder ? Directory.GetFiles(current) : Directory.GetDirectories(current))
				{
					if (string.Equals(Path.GetFileName(entry), parts[i], StringComparison.OrdinalIgnoreCase))
					{
						next = entry;
						break;
					}
				}
				if (next == null) return null;
				current = next;
			}
			return current;
		}

		static List<Object> Read(string path)
		{
			List<Object> found;
			if (cache_.TryGetValue(path, out found)) return found;
			// Here a .json file is read as serialized assets or a prefab; in Unity a .json file
			// under Resources loads as a TextAsset.
			string file = FindPath(path + ".json", false);
			if (file != null)
			{
				found = new List<Object>();
				cache_[path] = found;
				try
				{
					JToken token = JToken.Parse(File.ReadAllText(file));
					if (token is JArray)
					{
						foreach (JToken item in (JArray)token)
							if (item is JObject) ReadOne((JObject)item, path, found);
					}
					else if (token is JObject)
					{
						ReadOne((JObject)token, path, found);
					}
				}
				catch (Exception e)
				{
					Debug.LogError("Resources: cannot read " + path + ": " + e.Message);
				}
				return found;
			}
			file = FindPath(path + ".txt", false);
			if (file == null) return null;
			Object text = (Object)CreateBlank(typeof(TextAsset));
			text.name = path.Substring(path.LastIndexOf('/') + 1);
			SetMember(text, "text", new JValue(File.ReadAllText(file)), null);
			found = new List<Object> { text };
			cache_[path] = found;
			return found;
		}

		static void ReadOne(JObject jo, string path, List<Object> into)
		{
			string typeName = (string)jo["type"];
			string defaultName = path.Substring(path.LastIndexOf('/') + 1);
			if (typeName == null || typeName == "GameObject" || jo["components"] != null || jo["children"] != null)
			{
				List<KeyValuePair<Component, JObject>> pending = new List<KeyValuePair<Component, JObject>>();
				GameObject root = BuildPrefab(jo, null, defaultName, pending);
				into.Add(root);
				foreach (KeyValuePair<Component, JObject> p in pending) Populate(p.Key, p.Value, root, true);
				foreach (KeyValuePair<Component, JObject> p in pending) EngineCopy.FillNulls(p.Key, 0);
				return;
			}
			Type type = EngineTypes.Find(typeName);
			if (type == null || !typeof(Object).IsAssignableFrom(type) || IsSceneType(type))
			{
				Debug.LogError("Resources: unknown asset type " + typeName + " in " + path);
				return;
			}
			Object asset = (Object)CreateBlank(type);
			asset.name = (string)jo["name"] ?? defaultName;
			into.Add(asset);
			Populate(asset, jo, null, true);
			EngineCopy.FillNulls(asset, 0);
		}

		static GameObject BuildPrefab(JObject jo, Transform parent, string defaultName, List<KeyValuePair<Component, JObject>> pending)
		{
			GameObject go = new GameObject((string)jo["name"] ?? defaultName, false);
			if (jo["active"] != null) go.activeSelf_ = (bool)jo["active"];
			if (jo["tag"] != null) go.tag = (string)jo["tag"];
			if (jo["layer"] != null) go.layer = (int)jo["layer"];
			if (parent != null)
			{
				go.transform.parent_ = parent;
				parent.children_.Add(go.transform);
			}
			JArray components = jo["components"] as JArray;
			if (components != null)
			{
				foreach (JObject cj in components)
				{
					Type type = EngineTypes.Find((string)cj["type"]);
					if (type == null || !typeof(Component).IsAssignableFrom(type) || type.IsAbstract)
					{
						Debug.LogWarning("Resources: unknown component type " + (string)cj["type"] + " in " + go.name);
						continue;
					}
					pending.Add(new KeyValuePair<Component, JObject>(go.AddComponentRaw(type), cj));
				}
			}
			JArray children = jo["children"] as JArray;
			if (children != null)
				foreach (JObject child in children) BuildPrefab(child, go.transform, "GameObject", pending);
			return go;
		}

		static void Populate(object target, JObject jo, GameObject root, bool topLevel)
		{
			foreach (JProperty p in jo.Properties())
			{
				if (topLevel && (p.Name == "type" || p.Name == "name")) continue;
				// "@type", "@name": a script's own field of that name.
				SetMember(target, p.Name.StartsWith("@") ? p.Name.Substring(1) : p.Name, p.Value, root);
			}
		}

		static void SetMember(object target, string name, JToken value, GameObject root)
		{
			const BindingFlags flags = BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
			string cap = name.Length == 0 ? name : char.ToUpperInvariant(name[0]) + name.Substring(1);
			string[] aliases = { name + "_", "m" + cap, "m_" + cap, "_" + name, "<" + name + ">k__BackingField" };
			try
			{
				for (Type t = target.GetType(); t != null; t = t.BaseType)
				{
					FieldInfo f = t.GetField(name, flags);
					if (f != null && !f.IsLiteral)
					{
						f.SetValue(target, Convert(value, f.FieldType, root));
						return;
					}
				}
				for (Type t = target.GetType(); t != null; t = t.BaseType)
				{
					PropertyInfo p = t.GetProperty(name, flags);
					if (p != null && p.GetSetMethod(true) != null && p.GetIndexParameters().Length == 0)
					{
						p.SetValue(target, Convert(value, p.PropertyType, root));
						return;
					}
				}
				foreach (string alias in aliases)
				{
					for (Type t = target.GetType(); t != null; t = t.BaseType)
					{
						FieldInfo f = t.GetField(alias, flags);
						if (f != null && !f.IsLiteral)
						{
							f.SetValue(target, Convert(value, f.FieldType, root));
							return;
						}
					}
				}
				Debug.LogWarning("Resources: " + target.GetType().Name + " has no member " + name);
			}
			catch (Exception e)
			{
				Debug.LogWarning("Resources: cannot set " + target.GetType().Name + "." + name + ": " + e.Message);
			}
		}

		static object Convert(JToken token, Type type, GameObject root)
		{
			if (token.Type == JTokenType.Null) return type.IsValueType ? Activator.CreateInstance(type) : null;
			if (typeof(Object).IsAssignableFrom(type)) return ResolveReference((string)token, type, root);
			JArray array = token as JArray;
			if (type.IsArray && array != null)
			{
				Type element = type.GetElementType();
				Array a = Array.CreateInstance(element, array.Count);
				for (int i = 0; i < array.Count; i++) a.SetValue(Convert(array[i], element, root), i);
				return a;
			}
			if (EngineCopy.IsList(type) && array != null)
			{
				Type element = type.GetGenericArguments()[0];
				IList list = (IList)Activator.CreateInstance(type);
				foreach (JToken item in array) list.Add(Convert(item, element, root));
				return list;
			}
			JObject jo = token as JObject;
			if (jo != null && type.IsClass && !EngineCopy.IsSystemType(type))
			{
				object o = EngineCopy.NewInstance(type);
				Populate(o, jo, root, false);
				return o;
			}
			return token.ToObject(type);
		}

		static object ResolveReference(string s, Type type, GameObject root)
		{
			if (s == null) return null;
			bool resource = s.StartsWith("res:");
			if (!resource && root != null && (type == typeof(Object) || IsSceneType(type)))
			{
				int hash = s.IndexOf('#');
				string child = hash < 0 ? s : s.Substring(0, hash);
				Transform t = child.Length == 0 ? root.transform : root.transform.Find(child);
				if (t == null)
				{
					Debug.LogWarning("Resources: no child '" + s + "' in prefab " + root.name);
					return null;
				}
				if (hash >= 0) return t.gameObject.GetComponent(EngineTypes.Find(s.Substring(hash + 1)));
				if (type == typeof(Object) || type == typeof(GameObject)) return t.gameObject;
				return t.gameObject.GetComponent(type);
			}
			string path = resource ? s.Substring(4) : s;
			if (path.Length == 0) return null;
			return Load(path, type == typeof(Object) ? null : type);
		}
	}
}
