// Stand-in for Steamworks.NET's UserAchievementStored_t. A max progress of 0 means the achievement was unlocked.
namespace Steamworks
{
	public struct UserAchievementStored_t
	{
		public ulong m_nGameID;
		public string m_rgchAchievementName;
		public uint m_nCurProgress;
		public uint m_nMaxProgress;
	}
}
