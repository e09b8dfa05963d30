// Part of the UnityEngine stand-in (replacement): Instantiate's deep copy, and the serialized-field rules shared with scenes and Resources.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	internal static class EngineCopy
	{
		// Returned by CopyValue for a value Unity would not serialize: the copy keeps what its own constructor gave it.
		static readonly object Skip = new object();
		const BindingFlags Fields = BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

		internal static bool IsEngineBase(Type t)
		{
			return t == null || t == typeof(object) || t == typeof(Object) || t == typeof(Component) || t == typeof(Behaviour)
				|| t == typeof(MonoBehaviour) || t == typeof(Transform) || t == typeof(ScriptableObject);
		}

		internal static bool IsSystemType(Type t)
		{
			string ns = t.Namespace ?? "";
			return ns == "System" || ns.StartsWith("System.") || ns.StartsWith("Microsoft.") || ns.StartsWith("Newtonsoft.");
		}

		static bool IsSerializableClass(Type t)
		{
			return (t.Attributes & TypeAttributes.Serializable) != 0 && !IsSystemType(t) && !typeof(Delegate).IsAssignableFrom(t);
		}

		internal static bool IsList(Type t)
		{
			return t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>);
		}

		internal static Object Instantiate(Object original, Vector3? position, Quaternion? rotation)
		{
			if ((object)original == null) throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject go = original as GameObject;
			Component comp = original as Component;
			if (go == null && comp != null) go = comp.gameObject;
			if (go == null)
			{
				Object asset = original.CloneAsset();
				asset.name = original.name + "(Clone)";
				return asset;
			}
			Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			GameObject copy = CopyTree(go, null, map, position ?? go.transform.position, rotation ?? go.transform.rotation);
			copy.name = go.name + "(Clone)";
			EngineLoop.roots.Add(copy);
			if (copy.activeInHierarchy) EngineLoop.Activate(copy);
			return comp == null ? copy : (Object)map[comp];
		}

		// Copies the tree of src under parent (or as a root), marks it part of the scene; the caller registers and activates it.
		internal static GameObject CopyTree(GameObject src, Transform parent, Dictionary<object, object> map, Vector3 position, Quaternion rotation)
		{
			List<KeyValuePair<Component, Component>> pairs = new List<KeyValuePair<Component, Component>>();
			GameObject root = Build(src, map, pairs);
			foreach (KeyValuePair<Component, Component> p in pairs) CopyFields(p.Key, p.Value, map);
			root.transform.localPosition = position;
			root.transform.localRotation = rotation;
			if (parent != null)
			{
				root.transform.parent_ = parent;
				parent.children_.Add(root.transform);
			}
			MarkInScene(root);
			return root;
		}

		static GameObject Build(GameObject src, Dictionary<object, object> map, List<KeyValuePair<Component, Component>> pairs)
		{
			GameObject g = new GameObject(src.name, false);
			map[src] = g;
			map[src.transform] = g.transform;
			g.tag = src.tag;
			g.layer = src.layer;
			g.hideFlags = src.hideFlags;
			g.activeSelf_ = src.activeSelf_;
			g.transform.localPosition = src.transform.localPosition;
			g.transform.localRotation = src.transform.localRotation;
			g.transform.localScale = src.transform.localScale;
			foreach (Component c in src.components_)
			{
				if (c is Transform || c.destroyed_) continue;
				Component n = g.AddComponentRaw(c.GetType());
				map[c] = n;
				pairs.Add(new KeyValuePair<Component, Component>(c, n));
			}
			foreach (Transform child in src.transform.children_)
			{
				GameObject cg = Build(child.gameObject_, map, pairs);
				cg.transform.parent_ = g.transform;
				g.transform.children_.Add(cg.transform);
			}
			return g;
		}

		static void MarkInScene(GameObject go)
		{
			go.inScene_ = true;
			foreach (Transform child in go.transform.children_) MarkInScene(child.gameObject_);
		}

		static void CopyFields(object src, object dst, Dictionary<object, object> map)
		{
			for (Type t = src.GetType(); !IsEngineBase(t); t = t.BaseType)
			{
				// This stub copies every field not marked [NonSerialized], private ones too, while
				// Unity's Instantiate copies only serialized fields and leaves the others at their
				// initial values.
				foreach (FieldInfo f in t.GetFields(Fields))
				{
					if (f.IsLiteral || f.IsNotSerialized) continue;
					object v = CopyValue(f.GetValue(src), map);
					if (v != Skip) f.SetValue(dst, v);
				}
			}
			Behaviour b = src as Behaviour;
			if (b != null) ((Behaviour)dst).enabled_ = b.enabled_;
		}

		// Object references inside the copied tree point into the copy; arrays, lists and [Serializable] classes are copied.
		static object CopyValue(object v, Dictionary<object, object> map)
		{
			if (v == null) return null;
			object mapped;
			if (v is Object) return map.TryGetValue(v, out mapped) ? mapped : v;
			Type t = v.GetType();
			if (t.IsValueType || v is string) return v;
			Array a = v as Array;
			if (a != null)
			{
				// Unity does not serialize multidimensional arrays, so its copy keeps the field's
				// initial value; this stub gives a shallow clone of the source's array.
				if (a.Rank != 1) return a.Clone();
				Array n = Array.CreateInstance(t.GetElementType(), a.Length);
				for (int i = 0; i < a.Length; i++)
				{
					object e = CopyValue(a.GetValue(i), map);
					n.SetValue(e == Skip ? a.GetValue(i) : e, i);
				}
				return n;
			}
			if (IsList(t))
			{
				IList n = (IList)Activator.CreateInstance(t);
				foreach (object item in (IList)v)
				{
					object e = CopyValue(item, map);
					n.Add(e == Skip ? item : e);
				}
				return n;
			}
			if (!IsSerializableClass(t)) return Skip;
			// Unity gives each field its own copy of a [Serializable] class value; this stub keeps
			// shared and circular references shared through the map.
			if (map.TryGetValue(v, out mapped)) return mapped;
			object copy = NewInstance(t);
			map[v] = copy;
			CopyFields(v, copy, map);
			return copy;
		}

		internal static object NewInstance(Type t)
		{
			try
			{
				return Activator.CreateInstance(t, true);
			}
			catch (MissingMethodException)
			{
				return RuntimeHelpers.GetUninitializedObject(t);
			}
		}

		// The fields Unity serializes: public or [SerializeField], not [NonSerialized], declared below the engine's own bases.
		internal static List<FieldInfo> SerializedFields(Type type)
		{
			List<FieldInfo> list = new List<FieldInfo>();
			for (Type t = type; !IsEngineBase(t); t = t.BaseType)
			{
				foreach (FieldInfo f in t.GetFields(Fields))
				{
					if (f.IsLiteral || f.IsInitOnly || f.IsNotSerialized) continue;
					if (f.IsPublic || f.IsDefined(typeof(SerializeField), true)) list.Add(f);
				}
			}
			return list;
		}

		// As Unity does for an object loaded from a scene or a prefab: null strings, arrays, lists and [Serializable] classes become empty.
		internal static void FillNulls(object target, int depth)
		{
			foreach (FieldInfo f in SerializedFields(target.GetType()))
			{
				if (f.GetValue(target) != null) continue;
				object v = NewEmpty(f.FieldType, depth);
				if (v != null) f.SetValue(target, v);
			}
		}

		static object NewEmpty(Type t, int depth)
		{
			if (t == typeof(string)) return "";
			if (t.IsArray) return Array.CreateInstance(t.GetElementType(), 0);
			if (IsList(t)) return Activator.CreateInstance(t);
			// Nesting past depth 3 stays null here; Unity's serializer goes down to a depth of 10.
			if (depth > 3 || typeof(Object).IsAssignableFrom(t) || t.IsAbstract || t.IsInterface || !IsSerializableClass(t)) return null;
			try
			{
				object n = Activator.CreateInstance(t, true);
				FillNulls(n, depth + 1);
				return n;
			}
			catch (Exception)
			{
				return null;
			}
		}
	}
}
