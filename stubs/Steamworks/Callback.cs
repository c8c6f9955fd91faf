// Stand-in for Steamworks.NET's Callback<T>: a handler that SteamAPI.RunCallbacks calls with each T the client posts.
namespace Steamworks
{
	public sealed class Callback<T>
	{
		public delegate void DispatchDelegate(T param);

		readonly DispatchDelegate m_func;

		Callback(DispatchDelegate func) => m_func = func;

		public static Callback<T> Create(DispatchDelegate func)
		{
			Callback<T> callback = new Callback<T>(func);
			SteamAPI.s_callbacks.Add(callback);
			return callback;
		}

		internal void Invoke(T data) => m_func(data);
	}
}
