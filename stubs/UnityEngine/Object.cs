// Stand-in for the Unity engine (UnityEngine): Object — names, destroying, Instantiate with Unity's copy semantics, and
// Unity's null semantics (a destroyed object equals null and converts to false). Not the real engine.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		internal bool destroyed;
		string m_Name;

		public virtual string name { get { return m_Name; } set { m_Name = value; } }

		static bool IsNull(Object o) { return (object)o == null || o.destroyed; }

		public static implicit operator bool(Object exists) { return !IsNull(exists); }

		public static bool operator ==(Object x, Object y)
		{
			bool xn = IsNull(x), yn = IsNull(y);
			return xn || yn ? xn && yn : ReferenceEquals(x, y);
		}

		public static bool operator !=(Object x, Object y) { return !(x == y); }

		public override bool Equals(object other) { return other is Object o ? this == o : other == null && destroyed; }
		public override int GetHashCode() { return base.GetHashCode(); }
		public override string ToString() { return destroyed ? "null" : name + " (" + GetType().FullName + ")"; }

		#region Destroy
		// Takes effect at the end of the frame (or t seconds later).
		public static void Destroy(Object obj) { Destroy(obj, 0f); }

		public static void Destroy(Object obj, float t)
		{
			if (!IsNull(obj))
				Engine.ScheduleDestroy(obj, t);
		}

		public static void DestroyImmediate(Object obj) { Engine.DestroyNow(obj); }
		public static void DestroyObject(Object obj) { Destroy(obj, 0f); }
		public static void DestroyObject(Object obj, float t) { Destroy(obj, t); }
		#endregion

		#region Instantiate
		public static Object Instantiate(Object original) { return Clone(original, false, default, default); }
		public static T Instantiate<T>(T original) where T : Object { return (T)Clone(original, false, default, default); }
		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object { return (T)Clone(original, true, position, rotation); }

		// The copy is built whole first, then it joins the scene as a root and its Awake/OnEnable run.
		static Object Clone(Object original, bool placed, Vector3 position, Quaternion rotation)
		{
			if (IsNull(original))
				throw new ArgumentException("The Object you want to instantiate is null.");
			// Only a GameObject can be copied here. Unity also takes a component, copying its
			// whole object and returning the copy's matching component.
			GameObject src = original as GameObject;
			Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
			GameObject copy = CopyTree(src, map);
			copy.name = src.name + "(Clone)";
			if (placed)
			{
				copy.transform.localPosition = position;
				copy.transform.localRotation = rotation;
			}
			SetTemplate(copy, false);
			Engine.roots.Add(copy);
			Engine.Refresh(copy);
			return map[original];
		}

		static void SetTemplate(GameObject go, bool template)
		{
			go.template = template;
			foreach (Transform t in go.transform.children)
				SetTemplate(t.gameObject, template);
		}

		// A template copy of src's tree (outside the scene, no lifecycle), its references remapped inside the copy.
		internal static GameObject CopyTree(GameObject src, Dictionary<Object, Object> map)
		{
			List<Component> pairs = new List<Component>();
			GameObject copy = CopyObjects(src, null, map, pairs);
			foreach (Component c in pairs)
				CopyFields(c, map[c], c.GetType(), map);
			return copy;
		}

		static GameObject CopyObjects(GameObject src, Transform parent, Dictionary<Object, Object> map, List<Component> pairs)
		{
			GameObject go = new GameObject(src.name, true);
			go.activeSelfField = src.activeSelfField;
			go.layer = src.layer;
			Transform st = src.transform, t = go.transform;
			t.m_LocalPosition = st.m_LocalPosition;
			t.m_LocalRotation = st.m_LocalRotation;
			t.m_LocalScale = st.m_LocalScale;
			if (parent != null)
			{
				t.m_Parent = parent;
				parent.children.Add(t);
			}
			map[src] = go;
			map[st] = t;
			foreach (Component c in src.components)
			{
				if (c is Transform)
					continue;
				Component n = (Component)Activator.CreateInstance(c.GetType(), true);
				n.m_GameObject = go;
				go.components.Add(n);
				map[c] = n;
				pairs.Add(c);
			}
			foreach (Transform child in st.children)
				CopyObjects(child.gameObject, t, map, pairs);
			return go;
		}

		// Copies the fields Unity serializes: public or [SerializeField], not static, readonly, [NonSerialized] or delegates,
		// of types Unity can keep (values, strings, enums, structs, Unity objects, lists and arrays of those).
		static void CopyFields(object from, object to, Type type, Dictionary<Object, Object> map)
		{
			for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
					if (IsSerialized(f))
						f.SetValue(to, CopyValue(f.GetValue(from), map));
		}

		internal static bool IsSerialized(FieldInfo f)
		{
			if (f.IsInitOnly || f.IsLiteral || f.GetCustomAttribute<NonSerializedAttribute>() != null)
				return false;
			if (!f.IsPublic && f.GetCustomAttribute<SerializeField>() == null)
				return false;
			return CanKeep(f.FieldType);
		}

		/// <summary>
		/// Plain classes other than lists are skipped here, while Unity also keeps fields of
		/// [Serializable] classes. Any struct is kept here, and nested lists and jagged arrays are
		/// copied, though Unity does not serialize those.
		/// </summary>
		static bool CanKeep(Type t)
		{
			if (typeof(Delegate).IsAssignableFrom(t))
				return false;
			if (t.IsPrimitive || t.IsEnum || t == typeof(string) || t.IsValueType || typeof(Object).IsAssignableFrom(t))
				return true;
			if (t.IsArray)
				return t.GetArrayRank() == 1 && CanKeep(t.GetElementType());
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
				return CanKeep(t.GetGenericArguments()[0]);
			return false;
		}

		static object CopyValue(object v, Dictionary<Object, Object> map)
		{
			if (v == null)
				return null;
			if (v is Object o)
				return map.TryGetValue(o, out Object n) ? n : o;
			Type t = v.GetType();
			if (t.IsValueType || v is string)
				return v;
			if (v is Array a)
			{
				Array copy = Array.CreateInstance(t.GetElementType(), a.Length);
				for (int i = 0; i < a.Length; i++)
					copy.SetValue(CopyValue(a.GetValue(i), map), i);
				return copy;
			}
			if (v is IList list && t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
			{
				IList copy = (IList)Activator.CreateInstance(t);
				foreach (object e in list)
					copy.Add(CopyValue(e, map));
				return copy;
			}
			return null;
		}
		#endregion
	}
}
