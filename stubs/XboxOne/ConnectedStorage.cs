// Stand-in for the Xbox One console's connected storage (the save container of a user): named blobs,
// kept as files in a folder that stands for the container.
using System.IO;

namespace XboxOne
{
	public class ConnectedStorage
	{
		readonly string m_sFolder;

		ConnectedStorage(string folder)
		{
			m_sFolder = folder;
		}

		/// <summary>Opens the container kept in the folder (created when missing).</summary>
		public static ConnectedStorage Open(string folder)
		{
			Directory.CreateDirectory(folder);
			return new ConnectedStorage(folder);
		}

		public void Write(string name, byte[] data)
		{
			File.WriteAllBytes(Path.Combine(m_sFolder, name), data);
		}

		/// <summary>The blob's bytes, or null when the container has no blob of that name.</summary>
		public byte[] Read(string name)
		{
			string sPath = Path.Combine(m_sFolder, name);
			return File.Exists(sPath) ? File.ReadAllBytes(sPath) : null;
		}
	}
}
