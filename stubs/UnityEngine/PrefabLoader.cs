// Stand-in for the Unity engine (UnityEngine): reads the prefab text form of Resources/*.prefab, the form below, into
// a template object tree. Not part of Unity (which stores prefabs in its own format).
//
//   Name: Comp, Comp(field=value; field=value)     one object a line, children indented two spaces under their parent
//   -Name: ...                                     a leading '-': the object starts inactive
//   Name < Prefabs/x/y : Comp(field=value)         a copy of another prefab, renamed; its components' fields overridden,
//                                                  missing components added; it may have indented children of its own
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	internal sealed class PrefabException : Exception
	{
		public PrefabException(string file, int line, string message, Exception inner = null)
			: base(file + ":" + line + ": " + message, inner) { }
	}

	internal static class PrefabLoader
	{
		static readonly Dictionary<string, Type> types = new Dictionary<string, Type>();

		sealed class Assignment { public object target; public MemberInfo member; public Type type; public string text; public int line; }

		internal static GameObject Load(string file)
		{
			string[] lines = File.ReadAllLines(file);
			List<GameObject> stack = new List<GameObject>();   // the last object at each level
			List<Assignment> assignments = new List<Assignment>();
			for (int i = 0; i < lines.Length; i++)
			{
				string raw = lines[i].TrimEnd(), text = raw.TrimStart();
				if (text.Length == 0 || text.StartsWith("#"))
					continue;
				int indent = raw.Length - text.Length, level = indent / 2;
				if (raw.Substring(0, indent).Contains('\t') || indent % 2 != 0)
					throw new PrefabException(file, i + 1, "indent children by two spaces a level");
				if (level > stack.Count || (level == 0 && stack.Count > 0))
					throw new PrefabException(file, i + 1, stack.Count == 0 ? "the first object is the root" : level == 0 ? "a prefab has one root" : "indented too far");
				try
				{
					GameObject go = ParseLine(text, level == 0 ? null : stack[level - 1].transform, assignments, i + 1);
					stack.RemoveRange(level, stack.Count - level);
					stack.Add(go);
				}
				catch (Exception e) when (!(e is PrefabException))
				{
					throw new PrefabException(file, i + 1, e.Message, e);
				}
			}
			if (stack.Count == 0)
				throw new PrefabException(file, 0, "no objects");
			GameObject root = stack[0];
			// References are resolved once the whole prefab is built.
			foreach (Assignment a in assignments)
				try
				{
					object value = Parse(a.text, a.type, root);
					if (a.member is FieldInfo f)
						f.SetValue(a.target, value);
					else
						((PropertyInfo)a.member).SetValue(a.target, value);
				}
				catch (Exception e) when (!(e is PrefabException))
				{
					throw new PrefabException(file, a.line, a.member.Name + "=" + a.text + ": " + (e.InnerException ?? e).Message, e);
				}
			return root;
		}

		static GameObject ParseLine(string text, Transform parent, List<Assignment> assignments, int line)
		{
			bool inactive = text.StartsWith("-");
			if (inactive)
				text = text.Substring(1).TrimStart();
			int colon = text.IndexOf(':');
			string head = colon < 0 ? text : text.Substring(0, colon), comps = colon < 0 ? "" : text.Substring(colon + 1);
			int lt = head.IndexOf('<');
			string name = (lt < 0 ? head : head.Substring(0, lt)).Trim();
			if (name.Length == 0)
				throw new FormatException("an object needs a name");
			GameObject go;
			if (lt >= 0)
			{
				string path = head.Substring(lt + 1).Trim();
				GameObject template = Resources.Load(path, typeof(GameObject)) as GameObject;
				if (template == null)
					throw new FormatException("no prefab Resources/" + path + ".prefab");
				go = Object.CopyTree(template, new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance));
				go.name = name;
			}
			else
				go = new GameObject(name, true);
			go.activeSelfField = !inactive;
			if (parent != null)
			{
				go.transform.m_Parent = parent;
				parent.children.Add(go.transform);
			}
			foreach (string item in SplitComponents(comps))
			{
				int open = item.IndexOf('(');
				if (open >= 0 && !item.EndsWith(")"))
					throw new FormatException("'" + item + "' lacks its ')'");
				string typeName = open < 0 ? item : item.Substring(0, open).Trim();
				Type type = ComponentType(typeName) ?? throw new FormatException("no component type " + typeName);
				Component c = lt >= 0 || type == typeof(Transform) ? go.GetComponent(type) : null;
				if (c == null)
					c = go.AddComponent(type);
				if (open < 0)
					continue;
				foreach (string pair in item.Substring(open + 1, item.Length - open - 2).Split(';'))
				{
					if (pair.Trim().Length == 0)
						continue;
					int eq = pair.IndexOf('=');
					if (eq < 0)
						throw new FormatException("'" + pair.Trim() + "' is not field=value");
					string field = pair.Substring(0, eq).Trim();
					MemberInfo member = FindMember(c.GetType(), field) ?? throw new FormatException(typeName + " has no field " + field);
					Type memberType = member is FieldInfo f ? f.FieldType : ((PropertyInfo)member).PropertyType;
					assignments.Add(new Assignment { target = c, member = member, type = memberType, text = pair.Substring(eq + 1).Trim(), line = line });
				}
			}
			return go;
		}

		// Splits "A, B(x=1; y=[1, 2]), C" at the commas outside the parentheses.
		static IEnumerable<string> SplitComponents(string comps)
		{
			int start = 0;
			bool inside = false;
			for (int i = 0; i <= comps.Length; i++)
			{
				char ch = i < comps.Length ? comps[i] : ',';
				if (ch == '(' && !inside) inside = true;
				else if (ch == ')' && inside) inside = false;
				else if (ch == ',' && !inside)
				{
					string item = comps.Substring(start, i - start).Trim();
					if (item.Length > 0)
						yield return item;
					start = i + 1;
				}
			}
			if (inside)
				throw new FormatException("a '(' is not closed");
		}

		// A field (any access) or a settable public property, on the type or a base type.
		static MemberInfo FindMember(Type type, string name)
		{
			// Unlike Unity, whose serializer fills only public fields and private ones marked
			// [SerializeField], and never properties, this also finds private fields without that
			// attribute and public property setters (running their code). So a prefab here can set
			// values that a Unity prefab could not hold.
			for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
			{
				const BindingFlags flags = BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
				FieldInfo f = t.GetField(name, flags);
				if (f != null && !f.IsInitOnly && !f.IsLiteral)
					return f;
				PropertyInfo p = t.GetProperties(flags).FirstOrDefault(x => x.Name == name && x.GetSetMethod() != null && x.GetIndexParameters().Length == 0);
				if (p != null)
					return p;
			}
			return null;
		}

		static Type ComponentType(string name)
		{
			if (types.TryGetValue(name, out Type t))
				return t;
			t = SearchType(name);
			if (t == null)
			{
				try { Assembly.Load("Game"); } catch (Exception) { }
				t = SearchType(name);
			}
			if (t != null)
				types[name] = t;
			return t;
		}

		// Among the stand-ins and the assemblies built on them (the game).
		static Type SearchType(string name)
		{
			Assembly stubs = typeof(Component).Assembly;
			foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
			{
				if (a != stubs && !a.GetReferencedAssemblies().Any(r => r.Name == stubs.GetName().Name))
					continue;
				Type[] all;
				try { all = a.GetTypes(); }
				catch (ReflectionTypeLoadException e) { all = e.Types.Where(x => x != null).ToArray(); }
				foreach (Type t in all)
					if (typeof(Component).IsAssignableFrom(t) && !t.IsAbstract && (t.Name == name || t.FullName == name))
						return t;
			}
			return null;
		}

		#region Values
		static object Parse(string text, Type type, GameObject root)
		{
			CultureInfo inv = CultureInfo.InvariantCulture;
			if (type == typeof(string)) return text;
			if (type == typeof(int)) return int.Parse(text, inv);
			if (type == typeof(bool)) return bool.Parse(text);
			if (type.IsEnum) return Enum.Parse(type, text);
			if (type == typeof(Color)) return ParseColor(text);
			if (type == typeof(Vector3))
			{
				float[] n = text.Split((char[])null, StringSplitOptions.RemoveEmptyEntries).Select(x => float.Parse(x, inv)).ToArray();
				if (n.Length < 2 || n.Length > 3)
					throw new FormatException("a vector is \"x y\" or \"x y z\"");
				Vector3 v = new Vector3(n[0], n[1], n.Length == 3 ? n[2] : 0f);
				return v;
			}
			Type element = type.IsArray ? type.GetElementType()
				: type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>) ? type.GetGenericArguments()[0] : null;
			if (element != null)
			{
				if (!text.StartsWith("[") || !text.EndsWith("]"))
					throw new FormatException("a list is [v, v, ...]");
				object[] items = text.Substring(1, text.Length - 2).Split(',').Select(x => x.Trim()).Where(x => x.Length > 0)
					.Select(x => Parse(x, element, root)).ToArray();
				if (type.IsArray)
				{
					Array array = Array.CreateInstance(element, items.Length);
					for (int i = 0; i < items.Length; i++)
						array.SetValue(items[i], i);
					return array;
				}
				IList list = (IList)Activator.CreateInstance(type);
				foreach (object o in items)
					list.Add(o);
				return list;
			}
			if (typeof(Object).IsAssignableFrom(type))
				return Reference(text, type, root);
			throw new FormatException("no text form for a " + type.Name);
		}

		static Color ParseColor(string text)
		{
			if (!text.StartsWith("#") || (text.Length != 7 && text.Length != 9))
				throw new FormatException("a colour is #RRGGBB or #RRGGBBAA");
			Func<int, float> at = i => int.Parse(text.Substring(i, 2), NumberStyles.HexNumber) / 255f;
			return new Color(at(1), at(3), at(5), text.Length == 9 ? at(7) : 1f);
		}

		// A '/' path in the prefab ('.' = the root), else a prefab in Resources: that object or its component of the
		// field's type.
		static Object Reference(string text, Type type, GameObject root)
		{
			if (text.Length == 0 || text == "null")
				return null;
			Transform t = text == "." ? root.transform : root.transform.Find(text);
			GameObject go = t != null ? t.gameObject : Resources.Load(text, typeof(GameObject)) as GameObject;
			if (go == null)
				throw new FormatException("no object " + text + " in the prefab or in Resources");
			if (!typeof(Component).IsAssignableFrom(type))
				return go;
			return go.GetComponent(type) ?? throw new FormatException(text + " has no " + type.Name);
		}
		#endregion
	}
}
