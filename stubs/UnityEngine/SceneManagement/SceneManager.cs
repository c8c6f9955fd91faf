// Stand-in for Unity's UnityEngine.SceneManagement: scenes are not files here. A host registers a builder
// per scene name (EngineHost.RegisterScene); loading runs it at the start of the next frame, as Unity
// finishes a load on the next frame. A Single load destroys every object not kept by DontDestroyOnLoad.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;

namespace UnityEngine.SceneManagement
{
	public enum LoadSceneMode
	{
		Single,
		Additive
	}

	public struct Scene
	{
		internal int m_iHandle;

		public string name { get { return SceneManager.NameOf(m_iHandle); } }
		public bool isLoaded { get { return SceneManager.s_aoLoaded.Contains(m_iHandle); } }
		public bool IsValid() { return m_iHandle != 0; }
		public int handle { get { return m_iHandle; } }

		public GameObject[] GetRootGameObjects()
		{
			int h = m_iHandle;
			return EngineHost.LiveObjects().Where(go => go.transform.parent == null && go.scene.m_iHandle == h).ToArray();
		}

		public static bool operator ==(Scene a, Scene b) { return a.m_iHandle == b.m_iHandle; }
		public static bool operator !=(Scene a, Scene b) { return a.m_iHandle != b.m_iHandle; }
		public override bool Equals(object o) { return o is Scene && ((Scene)o).m_iHandle == m_iHandle; }
		public override int GetHashCode() { return m_iHandle; }
	}

	public class AsyncOperation
	{
		public bool isDone { get; internal set; }
		public float progress { get { return isDone ? 1f : 0f; } }
		public bool allowSceneActivation = true;
	}

	public static class SceneManager
	{
		static readonly Dictionary<int, string> s_asNames = new Dictionary<int, string>();
		internal static readonly List<int> s_aoLoaded = new List<int>();
		static readonly List<KeyValuePair<string, LoadSceneMode>> s_aoPending = new List<KeyValuePair<string, LoadSceneMode>>();
		static readonly List<AsyncOperation> s_aoPendingOps = new List<AsyncOperation>();
		static int s_iNextHandle;
		static Scene s_oActive;
		static Scene s_oDontDestroy;
		internal static Scene s_oBuilding;

		public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;

		internal static string NameOf(int h) { string s; return s_asNames.TryGetValue(h, out s) ? s : null; }

		static Scene Create(string name)
		{
			Scene s = new Scene { m_iHandle = ++s_iNextHandle };
			s_asNames[s.m_iHandle] = name;
			return s;
		}

		internal static Scene DontDestroyOnLoadScene
		{
			get
			{
				if (!s_oDontDestroy.IsValid()) s_oDontDestroy = Create("DontDestroyOnLoad");
				return s_oDontDestroy;
			}
		}

		/// <summary>The scene a new GameObject goes into: the one being built, else the active one.</summary>
		internal static Scene SceneForNewObjects
		{
			get { return s_oBuilding.IsValid() ? s_oBuilding : GetActiveScene(); }
		}

		public static int sceneCount { get { return s_aoLoaded.Count; } }

		public static Scene GetActiveScene()
		{
			if (!s_oActive.IsValid())
			{
				s_oActive = Create("Untitled");
				s_aoLoaded.Add(s_oActive.m_iHandle);
			}
			return s_oActive;
		}

		public static bool SetActiveScene(Scene s)
		{
			if (!s.isLoaded) return false;
			s_oActive = s;
			return true;
		}

		public static Scene GetSceneByName(string name)
		{
			foreach (int h in s_aoLoaded) if (s_asNames[h] == name) return new Scene { m_iHandle = h };
			return new Scene();
		}

		public static Scene GetSceneAt(int index) { return new Scene { m_iHandle = s_aoLoaded[index] }; }

		public static void LoadScene(string sceneName) { LoadScene(sceneName, LoadSceneMode.Single); }

		public static void LoadScene(string sceneName, LoadSceneMode mode)
		{
			s_aoPending.Add(new KeyValuePair<string, LoadSceneMode>(sceneName, mode));
			s_aoPendingOps.Add(null);
		}

		public static AsyncOperation LoadSceneAsync(string sceneName) { return LoadSceneAsync(sceneName, LoadSceneMode.Single); }

		public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode)
		{
			AsyncOperation op = new AsyncOperation();
			s_aoPending.Add(new KeyValuePair<string, LoadSceneMode>(sceneName, mode));
			s_aoPendingOps.Add(op);
			return op;
		}

		/// <summary>Runs the loads asked for since the last frame (called by EngineHost at a frame's start).</summary>
		internal static void ProcessPendingLoads()
		{
			while (s_aoPending.Count > 0)
			{
				var oLoad = s_aoPending[0];
				AsyncOperation op = s_aoPendingOps[0];
				s_aoPending.RemoveAt(0);
				s_aoPendingOps.RemoveAt(0);
				Scene s = Load(oLoad.Key, oLoad.Value);
				if (op != null) op.isDone = true;
				if (sceneLoaded != null) sceneLoaded(s, oLoad.Value);
			}
		}

		static Scene Load(string name, LoadSceneMode mode)
		{
			if (mode == LoadSceneMode.Single)
			{
				foreach (GameObject go in EngineHost.LiveObjects().ToArray())
				{
					if (go.transform.parent == null && go.scene != s_oDontDestroy) EngineHost.DestroyNow(go);
				}
				s_aoLoaded.Clear();
			}
			Scene s = Create(name);
			s_aoLoaded.Add(s.m_iHandle);
			if (mode == LoadSceneMode.Single) s_oActive = s;

			Action oBuilder = EngineHost.GetSceneBuilder(name);
			if (oBuilder == null)
			{
				Debug.Log("Scene '" + name + "' has no builder registered; it is loaded empty.");
				return s;
			}
			Scene oPrevious = s_oBuilding;
			s_oBuilding = s;
			EngineHost.BeginDeferAwake();
			try
			{
				oBuilder();
			}
			finally
			{
				s_oBuilding = oPrevious;
				EngineHost.EndDeferAwake();
			}
			return s;
		}

		internal static void Reset()
		{
			s_aoLoaded.Clear();
			s_aoPending.Clear();
			s_aoPendingOps.Clear();
			s_asNames.Clear();
			s_oActive = new Scene();
			s_oDontDestroy = new Scene();
			s_oBuilding = new Scene();
			sceneLoaded = null;
		}
	}
}
