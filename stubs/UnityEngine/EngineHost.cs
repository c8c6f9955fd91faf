// The engine loop of the Unity stand-in, for a host program (the example, the tests) in place of the
// Unity player: it keeps the live objects, calls the behaviours' messages by reflection the way Unity
// does, runs frames and loads the scenes that a host registers by name.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
	public static class EngineHost
	{
		static readonly List<GameObject> s_aoObjects = new List<GameObject>();
		static readonly List<KeyValuePair<Object, float>> s_aoDestroyQueue = new List<KeyValuePair<Object, float>>();
		static readonly Dictionary<string, Action> s_aoSceneBuilders = new Dictionary<string, Action>();
		static readonly Dictionary<string, MethodInfo> s_aoMessageCache = new Dictionary<string, MethodInfo>();
		static readonly List<Component> s_aoDeferred = new List<Component>();
		static int s_iDeferDepth;

		/// <summary>Exceptions thrown by the game's messages; like Unity, a frame logs them and goes on.</summary>
		public static readonly List<Exception> Exceptions = new List<Exception>();

		/// <summary>Raised at the start of each frame, once Time has advanced: libraries poll their devices here.</summary>
		public static event Action FrameStarted;

		/// <summary>Registers the builder that creates a scene's objects when the game loads that scene.</summary>
		public static void RegisterScene(string name, Action builder) { s_aoSceneBuilders[name] = builder; }

		internal static Action GetSceneBuilder(string name)
		{
			Action a;
			return s_aoSceneBuilders.TryGetValue(name, out a) ? a : null;
		}

		/// <summary>Loads a registered scene and runs the frame that finishes the load.</summary>
		public static void LoadSceneNow(string name)
		{
			SceneManager.LoadScene(name, LoadSceneMode.Single);
			RunFrame(0f);
		}

		/// <summary>Runs one frame: pending scene loads, Start, Update, LateUpdate, then pending destroys.</summary>
		public static void RunFrame(float deltaTime = 1f / 60f)
		{
			Time.deltaTime = deltaTime * Time.timeScale;
			Time.unscaledDeltaTime = deltaTime;
			Time.time += Time.deltaTime;
			Time.unscaledTime += deltaTime;
			Input.NextFrame();
			if (FrameStarted != null) FrameStarted();

			SceneManager.ProcessPendingLoads();

			foreach (MonoBehaviour b in ActiveBehaviours())
			{
				if (!b.m_bStarted && b.isActiveAndEnabled && !b.m_bDestroyed)
				{
					b.m_bStarted = true;
					Send(b, "Start");
				}
			}
			foreach (MonoBehaviour b in ActiveBehaviours())
			{
				if (b.m_bStarted && b.isActiveAndEnabled && !b.m_bDestroyed) Send(b, "Update");
			}
			foreach (Animator a in Object.FindObjectsOfType<Animator>())
			{
				if (a.enabled) a.Step(Time.deltaTime);
			}
			foreach (MonoBehaviour b in ActiveBehaviours())
			{
				if (b.m_bStarted && b.isActiveAndEnabled && !b.m_bDestroyed) Send(b, "LateUpdate");
			}

			foreach (var oEntry in s_aoDestroyQueue.ToArray())
			{
				if (oEntry.Value <= Time.time)
				{
					s_aoDestroyQueue.Remove(oEntry);
					DestroyNow(oEntry.Key);
				}
			}
		}

		/// <summary>Runs frames until the given number of seconds of game time has passed or the game quits.</summary>
		public static void RunFor(float seconds, float deltaTime = 1f / 60f)
		{
			float fEnd = Time.time + seconds;
			while (Time.time < fEnd - 1e-5f && !Application.s_bQuitRequested) RunFrame(deltaTime);
		}

		/// <summary>Destroys every object and forgets scenes, builders and time: a fresh engine for the next run.</summary>
		public static void Reset()
		{
			foreach (GameObject go in s_aoObjects.ToArray())
			{
				if (go.transform.parent == null) DestroyNow(go);
			}
			s_aoObjects.Clear();
			s_aoDestroyQueue.Clear();
			s_aoSceneBuilders.Clear();
			s_aoDeferred.Clear();
			s_iDeferDepth = 0;
			Exceptions.Clear();
			SceneManager.Reset();
			Time.time = Time.unscaledTime = 0f;
			Time.timeScale = 1f;
			Application.s_bQuitRequested = false;
			Input.Reset();
		}

		static List<MonoBehaviour> ActiveBehaviours()
		{
			List<MonoBehaviour> ao = new List<MonoBehaviour>();
			foreach (GameObject go in s_aoObjects.ToArray())
			{
				if (!go.activeInHierarchy) continue;
				foreach (Component c in go.ComponentList.ToArray())
				{
					MonoBehaviour b = c as MonoBehaviour;
					if (b != null) ao.Add(b);
				}
			}
			return ao;
		}

		internal static IEnumerable<GameObject> LiveObjects() { return s_aoObjects.Where(go => !go.m_bDestroyed); }

		internal static void Register(GameObject go) { s_aoObjects.Add(go); }

		internal static void BeginDeferAwake() { s_iDeferDepth++; }

		internal static void EndDeferAwake()
		{
			if (--s_iDeferDepth > 0) return;
			Component[] ao = s_aoDeferred.ToArray();
			s_aoDeferred.Clear();
			foreach (Component c in ao) Activate(c);
		}

		internal static void ComponentAdded(Component c)
		{
			if (s_iDeferDepth > 0) s_aoDeferred.Add(c);
			else Activate(c);
		}

		/// <summary>Awake the first time the component's object is active, then OnEnable while it is enabled.</summary>
		static void Activate(Component c)
		{
			MonoBehaviour b = c as MonoBehaviour;
			if (b == null || b.m_bDestroyed || !b.gameObject.activeInHierarchy) return;
			if (!b.m_bAwoken)
			{
				b.m_bAwoken = true;
				Send(b, "Awake");
			}
			if (b.enabled && !b.m_bOnEnableCalled && !b.m_bDestroyed && b.gameObject.activeInHierarchy)
			{
				b.m_bOnEnableCalled = true;
				Send(b, "OnEnable");
			}
		}

		static void Deactivate(Component c)
		{
			MonoBehaviour b = c as MonoBehaviour;
			if (b == null || !b.m_bOnEnableCalled) return;
			b.m_bOnEnableCalled = false;
			Send(b, "OnDisable");
		}

		internal static void EnabledChanged(Behaviour b)
		{
			if (!b.gameObject.activeInHierarchy) return;
			if (b.enabled) ComponentAdded(b);
			else Deactivate(b);
		}

		internal static void HierarchyActiveChanged(GameObject go, bool wasActive)
		{
			bool bNow = go.activeInHierarchy;
			if (bNow == wasActive) return;
			Visit(go, bNow);
		}

		static void Visit(GameObject go, bool active)
		{
			if (active && !go.activeSelf) return;
			foreach (Component c in go.ComponentList.ToArray())
			{
				if (active) ComponentAdded(c);
				else Deactivate(c);
			}
			foreach (Transform t in go.transform.Children.ToArray()) Visit(t.gameObject, active);
		}

		internal static void ScheduleDestroy(Object o, float at)
		{
			s_aoDestroyQueue.Add(new KeyValuePair<Object, float>(o, at));
		}

		internal static void DestroyNow(Object o)
		{
			if (o.m_bDestroyed) return;
			GameObject go = o as GameObject;
			Component c = o as Component;
			if (go != null)
			{
				foreach (Transform t in go.transform.Children.ToArray()) DestroyNow(t.gameObject);
				foreach (Component oc in go.ComponentList.ToArray())
				{
					DestroyComponent(oc);
				}
				go.m_bDestroyed = true;
				Transform p = go.transform.parent;
				if (p != null) p.Children.Remove(go.transform);
				s_aoObjects.Remove(go);
			}
			else if (c != null)
			{
				if (c is Transform) { DestroyNow(c.gameObject); return; }
				DestroyComponent(c);
				c.gameObject.RemoveComponent(c);
			}
			else
			{
				o.m_bDestroyed = true;
			}
		}

		static void DestroyComponent(Component c)
		{
			if (c.m_bDestroyed) return;
			Deactivate(c);
			MonoBehaviour b = c as MonoBehaviour;
			if (b != null && b.m_bAwoken) Send(b, "OnDestroy");
			c.m_bDestroyed = true;
		}

		/// <summary>Calls a parameterless message method (any visibility, most derived first) if the type has one.</summary>
		internal static void Send(MonoBehaviour b, string message)
		{
			Type t = b.GetType();
			string sKey = t.FullName + ":" + message;
			MethodInfo m;
			if (!s_aoMessageCache.TryGetValue(sKey, out m))
			{
				for (Type tt = t; tt != null && tt != typeof(MonoBehaviour) && m == null; tt = tt.BaseType)
				{
					m = tt.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly,
						null, Type.EmptyTypes, null);
				}
				s_aoMessageCache[sKey] = m;
			}
			if (m == null) return;
			try
			{
				m.Invoke(b, null);
			}
			catch (TargetInvocationException e)
			{
				Exceptions.Add(e.InnerException);
				Console.Error.WriteLine("Exception in " + t.Name + "." + message + ": " + e.InnerException);
			}
		}
	}
}
