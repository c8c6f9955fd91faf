// Stand-in for Steamworks.NET's EResult.
namespace Steamworks
{
	public enum EResult
	{
		k_EResultOK = 1,
	}
}
