// Part of the UnityEngine stand-in (replacement): finds a type by its simple name over the loaded assemblies (the game's first).
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	internal static class EngineTypes
	{
		static Dictionary<string, Type> byName_;

		internal static Type Find(string name)
		{
			if (string.IsNullOrEmpty(name)) return null;
			lock (typeof(EngineTypes))
			{
				Type t;
				if (byName_ != null && byName_.TryGetValue(name, out t)) return t;
				try
				{
					Assembly.Load("Game");
				}
				catch (Exception)
				{
				}
				Rebuild();
				return byName_.TryGetValue(name, out t) ? t : null;
			}
		}

		static int Rank(Assembly a)
		{
			string n = a.GetName().Name;
			if (n == "Game") return 0;
			if (n == "Stubs") return 1;
			return 2;
		}

		static void Rebuild()
		{
			Dictionary<string, Type> map = new Dictionary<string, Type>();
			List<Assembly> assemblies = new List<Assembly>();
			foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
			{
				string n = a.GetName().Name;
				if (a.IsDynamic || n.StartsWith("System") || n.StartsWith("Microsoft") || n == "netstandard" || n == "mscorlib" || n.StartsWith("Newtonsoft") || n.StartsWith("xunit")) continue;
				assemblies.Add(a);
			}
			assemblies.Sort((x, y) => Rank(x).CompareTo(Rank(y)));
			foreach (Assembly a in assemblies)
			{
				Type[] types;
				try
				{
					types = a.GetTypes();
				}
				catch (ReflectionTypeLoadException e)
				{
					types = e.Types;
				}
				foreach (Type t in types)
				{
					if (t == null) continue;
					if (!map.ContainsKey(t.Name)) map[t.Name] = t;
					if (t.FullName != null && !map.ContainsKey(t.FullName)) map[t.FullName] = t;
				}
			}
			byName_ = map;
		}
	}
}
