// Stand-in for Unity's UnityEngine.TextAsset: a named block of bytes (an asset's contents), which a host
// hands in through the constructor.
namespace UnityEngine
{
	public class TextAsset : Object
	{
		readonly byte[] m_ayBytes;

		public TextAsset(byte[] bytes) { m_ayBytes = bytes; }

		public byte[] bytes { get { return (byte[])m_ayBytes.Clone(); } }
	}
}
