// Stand-in for Steamworks.NET's SteamAPI: a local Steam client running inside the game's process.
// It holds the session (initialized flag, app id) and the callbacks waiting for RunCallbacks.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Steamworks
{
	public static class SteamAPI
	{
		static bool s_initialized;
		static AppId_t s_appId = AppId_t.Invalid;
		static List<Action> s_pending = new List<Action>();
		internal static readonly List<object> s_callbacks = new List<object>();

		// The game already runs under this local client, so it never has to be relaunched through Steam.
		public static bool RestartAppIfNecessary(AppId_t unOwnAppID)
		{
			return false;
		}

		public static bool Init()
		{
			// Outside a Steam launch the client takes the app id from steam_appid.txt in the working directory.
			s_appId = AppId_t.Invalid;
			string path = Path.Combine(Directory.GetCurrentDirectory(), "steam_appid.txt");
			uint appId;
			if (File.Exists(path) && uint.TryParse(File.ReadAllText(path).Trim(), out appId))
				s_appId = new AppId_t(appId);
			SteamUserStats.Load();
			s_initialized = true;
			return true;
		}

		// Ends the session: undelivered callbacks and the registered handlers go with it.
		public static void Shutdown()
		{
			s_initialized = false;
			s_pending.Clear();
			s_callbacks.Clear();
		}

		// Delivers the callbacks queued so far; ones queued by the handlers wait for the next call.
		public static void RunCallbacks()
		{
			TestIfInitialized();
			List<Action> due = s_pending;
			s_pending = new List<Action>();
			foreach (Action deliver in due)
				deliver();
		}

		internal static AppId_t AppId => s_appId;

		internal static void Post<T>(T data)
		{
			s_pending.Add(() =>
			{
				foreach (Callback<T> callback in s_callbacks.OfType<Callback<T>>().ToList())
					callback.Invoke(data);
			});
		}

		internal static void TestIfInitialized()
		{
			if (!s_initialized)
				throw new InvalidOperationException("Steamworks is not initialized.");
		}
	}
}
