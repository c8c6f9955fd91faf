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
		internal string m_sName;

		public string name { get { return m_sName; } }
		public bool IsValid() { return m_iHandle != 0; }
	}

	/// <summary>The game drops the operation LoadSceneAsync gives, so it carries nothing.</summary>
	public class AsyncOperation
	{
	}

	public static class SceneManager
	{
		static readonly List<KeyValuePair<string, LoadSceneMode>> s_aoPending = new List<KeyValuePair<string, LoadSceneMode>>();
		static int s_iNextHandle;
		static Scene s_oActive;
		static Scene s_oDontDestroy;
		static Scene s_oBuilding;

		public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;

		static Scene Create(string name) { return new Scene { m_iHandle = ++s_iNextHandle, m_sName = name }; }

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

		public static Scene GetActiveScene()
		{
			if (!s_oActive.IsValid()) s_oActive = Create("Untitled");
			return s_oActive;
		}

		public static void LoadScene(string sceneName, LoadSceneMode mode)
		{
			s_aoPending.Add(new KeyValuePair<string, LoadSceneMode>(sceneName, mode));
		}

		public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode)
		{
			LoadScene(sceneName, mode);
			return new AsyncOperation();
		}

		/// <summary>Runs the loads asked for since the last frame (called by EngineHost at a frame's start).</summary>
		internal static void ProcessPendingLoads()
		{
			while (s_aoPending.Count > 0)
			{
				var oLoad = s_aoPending[0];
				s_aoPending.RemoveAt(0);
				Scene s = Load(oLoad.Key, oLoad.Value);
				if (sceneLoaded != null) sceneLoaded(s, oLoad.Value);
			}
		}

		static Scene Load(string name, LoadSceneMode mode)
		{
			if (mode == LoadSceneMode.Single)
			{
				foreach (GameObject go in EngineHost.LiveObjects().ToArray())
				{
					if (go.transform.parent == null && go.scene.m_iHandle != s_oDontDestroy.m_iHandle) EngineHost.DestroyNow(go);
				}
			}
			Scene s = Create(name);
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
			s_aoPending.Clear();
			s_oActive = new Scene();
			s_oDontDestroy = new Scene();
			s_oBuilding = new Scene();
			sceneLoaded = null;
		}
	}
}
