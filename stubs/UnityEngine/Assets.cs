// Stand-in for the Unity engine (UnityEngine): assets — TextAsset (text of a data file) and the art types, which are
// plain named objects here (no art is shipped). Not the real engine.
using System.Text;

namespace UnityEngine
{
	public class TextAsset : Object
	{
		readonly string m_Text;
		public TextAsset() : this("") { }
		public TextAsset(string text) { m_Text = text; }
		public string text { get { return m_Text; } }
		public byte[] bytes { get { return Encoding.UTF8.GetBytes(m_Text); } }
		public override string ToString() { return m_Text; }
	}

	public class Shader : Object { }

	public class Material : Object
	{
		public Material() { }
		public Material(Shader shader) { this.shader = shader; }
		public Material(Material source) { shader = source.shader; name = source.name; }
		public Shader shader { get; set; }
	}

	public class Font : Object { }
	public class AudioClip : Object { }
	public class Texture : Object { }
	public class Texture2D : Texture { }
	public class Sprite : Object { }
}
