// Stand-in for the Unity engine (UnityEngine): components that only render, collide, animate or play sound here —
// Renderer, LineRenderer, Collider, BoxCollider, Camera, ParticleSystem, Animator, AudioSource. They keep their
// settings and nothing is drawn or heard. Not the real engine; only the members this game and the other stand-ins use.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Renderer : Component
	{
		[SerializeField] Material m_Material;

		public Material material { get { return m_Material; } set { m_Material = value; } }
	}

	// Keeps its points; SetPosition grows the list as needed.
	public sealed class LineRenderer : Renderer
	{
		[SerializeField] List<Vector3> m_Positions = new List<Vector3> { Vector3.zero, Vector3.zero };

		public void SetVertexCount(int count)
		{
			while (m_Positions.Count < count) m_Positions.Add(Vector3.zero);
			if (m_Positions.Count > count) m_Positions.RemoveRange(count, m_Positions.Count - count);
		}

		public void SetPosition(int index, Vector3 position)
		{
			if (index >= m_Positions.Count)
				SetVertexCount(index + 1);
			m_Positions[index] = position;
		}

		public Vector3 GetPosition(int index) { return m_Positions[index]; }
		public void SetWidth(float start, float end) { }
	}

	public class Collider : Component
	{
		[SerializeField] bool m_Enabled = true;
		public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }
	}

	public sealed class BoxCollider : Collider
	{
		[SerializeField] Vector3 m_Size = Vector3.one, m_Center;
		public Vector3 size { get { return m_Size; } set { m_Size = value; } }
		public Vector3 center { get { return m_Center; } set { m_Center = value; } }
	}

	public sealed class Camera : Behaviour
	{
	}

	public sealed class ParticleSystem : Component
	{
		public void Play() { }
	}

	// No animation runs.
	public sealed class Animator : Behaviour
	{
		public void SetBool(string name, bool value) { }
	}

	// Plays nothing; isPlaying is true from Play until Stop.
	public sealed class AudioSource : Behaviour
	{
		[SerializeField] AudioClip m_Clip;
		[SerializeField] float m_Volume = 1f;
		[SerializeField] bool m_Loop;

		public AudioClip clip { get { return m_Clip; } set { m_Clip = value; } }
		public float volume { get { return m_Volume; } set { m_Volume = Mathf.Clamp01(value); } }
		public bool loop { get { return m_Loop; } set { m_Loop = value; } }
		public bool isPlaying { get; private set; }

		public void Play() { isPlaying = true; }
		public void Stop() { isPlaying = false; }
	}
}
