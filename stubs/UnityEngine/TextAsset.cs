// Stand-in for Unity's UnityEngine.TextAsset: a named block of bytes (an asset's contents), which a host
// hands in through the constructors.
using System.Text;

namespace UnityEngine
{
	public class TextAsset : Object
	{
		readonly byte[] m_ayBytes;

		public TextAsset() : this(new byte[0]) { }
		public TextAsset(string text) : this(Encoding.UTF8.GetBytes(text)) { }
		public TextAsset(byte[] bytes) { m_ayBytes = bytes; }

		public byte[] bytes { get { return (byte[])m_ayBytes.Clone(); } }
		public string text { get { return Encoding.UTF8.GetString(m_ayBytes); } }
	}
}
