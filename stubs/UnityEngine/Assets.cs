// Stand-in for the Unity engine (UnityEngine): assets — TextAsset (text of a data file) and the art types, which are
// plain named objects here (no art is shipped). Not the real engine.
namespace UnityEngine
{
	public class TextAsset : Object
	{
		readonly string m_Text;
		public TextAsset(string text) { m_Text = text; }
		public string text { get { return m_Text; } }
	}

	public class Material : Object
	{
	}

	public class Font : Object { }
	public class AudioClip : Object { }
}
