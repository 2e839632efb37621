// Stand-in for the Unity engine (UnityEngine): components that only render, collide, animate or play sound here —
// Renderer, LineRenderer, Collider, BoxCollider, Camera, ParticleSystem, Animator, AudioSource. They keep their
// settings and nothing is drawn or heard. Not the real engine; only the members this game and the other stand-ins use.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Renderer : Component
	{
		[SerializeField] bool m_Enabled = true;
		[SerializeField] Material m_Material;
		[SerializeField] int m_SortingOrder;

		public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }
		public Material material { get { return m_Material; } set { m_Material = value; } }
		public Material sharedMaterial { get { return m_Material; } set { m_Material = value; } }
		public int sortingOrder { get { return m_SortingOrder; } set { m_SortingOrder = value; } }
	}

	// Keeps its points; SetPosition grows the list as needed.
	public sealed class LineRenderer : Renderer
	{
		[SerializeField] List<Vector3> m_Positions = new List<Vector3> { Vector3.zero, Vector3.zero };
		[SerializeField] bool m_UseWorldSpace = true;
		[SerializeField] float m_StartWidth = 1f, m_EndWidth = 1f;
		[SerializeField] Color m_StartColor = Color.white, m_EndColor = Color.white;

		public int positionCount { get { return m_Positions.Count; } set { SetVertexCount(value); } }
		public bool useWorldSpace { get { return m_UseWorldSpace; } set { m_UseWorldSpace = value; } }
		public float startWidth { get { return m_StartWidth; } set { m_StartWidth = value; } }
		public float endWidth { get { return m_EndWidth; } set { m_EndWidth = value; } }
		public Color startColor { get { return m_StartColor; } set { m_StartColor = value; } }
		public Color endColor { get { return m_EndColor; } set { m_EndColor = value; } }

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
		public void SetWidth(float start, float end) { m_StartWidth = start; m_EndWidth = end; }
		public void SetColors(Color start, Color end) { m_StartColor = start; m_EndColor = end; }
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
		[SerializeField] float m_FieldOfView = 60f, m_OrthographicSize = 1f;
		[SerializeField] bool m_Orthographic;

		public float fieldOfView { get { return m_FieldOfView; } set { m_FieldOfView = value; } }
		public float orthographicSize { get { return m_OrthographicSize; } set { m_OrthographicSize = value; } }
		public bool orthographic { get { return m_Orthographic; } set { m_Orthographic = value; } }

		// The first enabled camera on an active scene object.
		public static Camera main
		{
			get
			{
				foreach (GameObject root in Engine.SceneRoots)
					foreach (Camera c in root.GetComponentsInChildren<Camera>())
						if (c.enabled)
							return c;
				return null;
			}
		}
	}

	public sealed class ParticleSystem : Component
	{
		public bool isPlaying { get; private set; }
		public void Play() { isPlaying = true; }
		public void Stop() { isPlaying = false; }
		public void Clear() { }
	}

	// Keeps its parameters; no animation runs.
	public sealed class Animator : Behaviour
	{
		readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();
		readonly HashSet<string> triggers = new HashSet<string>();
		public float speed { get; set; } = 1f;

		public void SetBool(string name, bool value) { bools[name] = value; }
		public bool GetBool(string name) { return bools.TryGetValue(name, out bool v) && v; }
		public void SetTrigger(string name) { triggers.Add(name); }
		public void StopPlayback() { }
	}

	// Plays nothing; isPlaying is true from Play until Stop or Pause.
	public sealed class AudioSource : Behaviour
	{
		[SerializeField] AudioClip m_Clip;
		[SerializeField] float m_Volume = 1f, m_Pitch = 1f;
		[SerializeField] bool m_Loop, m_Mute, m_PlayOnAwake = true;

		public AudioClip clip { get { return m_Clip; } set { m_Clip = value; } }
		public float volume { get { return m_Volume; } set { m_Volume = Mathf.Clamp01(value); } }
		public float pitch { get { return m_Pitch; } set { m_Pitch = value; } }
		public bool loop { get { return m_Loop; } set { m_Loop = value; } }
		public bool mute { get { return m_Mute; } set { m_Mute = value; } }
		public bool playOnAwake { get { return m_PlayOnAwake; } set { m_PlayOnAwake = value; } }
		public bool isPlaying { get; private set; }

		public void Play() { isPlaying = true; }
		public void Stop() { isPlaying = false; }
		public void Pause() { isPlaying = false; }
		public void UnPause() { isPlaying = true; }
		public void PlayOneShot(AudioClip clip) { }
		public void PlayOneShot(AudioClip clip, float volumeScale) { }
	}
}
