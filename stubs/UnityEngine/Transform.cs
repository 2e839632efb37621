// Stand-in for the Unity engine (UnityEngine): Transform — the hierarchy, local position/rotation/scale, and the world
// position from the parents' positions and scales (rotation is stored but not applied). Not the real engine.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Transform : Component, IEnumerable
	{
		internal Transform m_Parent;
		internal readonly List<Transform> children = new List<Transform>();
		internal Vector3 m_LocalPosition;
		internal Quaternion m_LocalRotation = Quaternion.identity;
		internal Vector3 m_LocalScale = Vector3.one;

		internal Transform() { }

		public Vector3 localPosition { get { return m_LocalPosition; } set { m_LocalPosition = value; } }
		public Vector3 localScale { get { return m_LocalScale; } set { m_LocalScale = value; } }
		public Quaternion localRotation { get { return m_LocalRotation; } set { m_LocalRotation = value; } }
		public Vector3 localEulerAngles { get { return m_LocalRotation.eulerAngles; } set { m_LocalRotation = Quaternion.Euler(value); } }

		public Vector3 position
		{
			get
			{
				Vector3 p = m_LocalPosition;
				for (Transform t = m_Parent; t != null; t = t.m_Parent)
					p = t.m_LocalPosition + Vector3.Scale(t.m_LocalScale, p);
				return p;
			}
			set
			{
				if (m_Parent == null)
				{
					m_LocalPosition = value;
					return;
				}
				Vector3 d = value - m_Parent.position, s = m_Parent.lossyScale;
				m_LocalPosition = new Vector3(Div(d.x, s.x), Div(d.y, s.y), Div(d.z, s.z));
			}
		}

		public Vector3 lossyScale
		{
			get
			{
				Vector3 s = m_LocalScale;
				for (Transform t = m_Parent; t != null; t = t.m_Parent)
					s = Vector3.Scale(t.m_LocalScale, s);
				return s;
			}
		}

		// World angles as the sum of the local angles up the chain (right for turns about one axis).
		public Vector3 eulerAngles
		{
			get
			{
				Vector3 e = m_LocalRotation.eulerAngles;
				for (Transform t = m_Parent; t != null; t = t.m_Parent)
					e += t.m_LocalRotation.eulerAngles;
				return Quaternion.Euler(e).eulerAngles;
			}
			set { localEulerAngles = m_Parent == null ? value : value - m_Parent.eulerAngles; }
		}

		static float Div(float a, float b) { return b == 0 ? 0 : a / b; }

		#region Hierarchy
		// Setting parent keeps the local position, rotation and scale.
		public Transform parent { get { return m_Parent; } set { SetParent(value, false); } }

		public void SetParent(Transform p, bool worldPositionStays)
		{
			if ((object)p == m_Parent)
				return;
			Vector3 wp = position, ws = lossyScale, we = eulerAngles;
			GameObject go = gameObject;
			if (m_Parent != null)
				m_Parent.children.Remove(this);
			else if (!go.template)
				Engine.roots.Remove(go);
			m_Parent = p;
			if (p != null)
				p.children.Add(this);
			else if (!go.template)
				Engine.roots.Add(go);
			if (worldPositionStays)
			{
				position = wp;
				eulerAngles = we;
				Vector3 ps = p == null ? Vector3.one : p.lossyScale;
				m_LocalScale = new Vector3(Div(ws.x, ps.x), Div(ws.y, ps.y), Div(ws.z, ps.z));
			}
			Engine.Refresh(go);
		}

		public int childCount { get { return children.Count; } }
		public Transform GetChild(int index) { return children[index]; }

		// A child by a '/' path of names, active or not.
		public Transform Find(string n)
		{
			Transform t = this;
			foreach (string part in n.Split('/'))
			{
				Transform next = null;
				foreach (Transform c in t.children)
					if (c.name == part)
					{
						next = c;
						break;
					}
				if (next == null)
					return null;
				t = next;
			}
			return t;
		}

		public Transform FindChild(string n) { return Find(n); }

		// Walks the children there were when the walk began (a child that leaves the parent meanwhile is still visited).
		public IEnumerator GetEnumerator() { return children.ToArray().GetEnumerator(); }
		#endregion
	}
}
