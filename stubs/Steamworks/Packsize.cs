// Stand-in for Steamworks.NET's Packsize.
namespace Steamworks
{
	public static class Packsize
	{
		// The stand-in's structs never cross into a native library, so their packing always matches.
		public static bool Test() => true;
	}
}
