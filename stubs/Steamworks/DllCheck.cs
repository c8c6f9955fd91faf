// Stand-in for Steamworks.NET's DllCheck.
namespace Steamworks
{
	public static class DllCheck
	{
		// There are no native Steam binaries beside the stand-in that could be of a wrong version.
		public static bool Test() => true;
	}
}
