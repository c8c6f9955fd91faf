// Stand-in for Unity's UnityEngine.GameObject: a named, tagged node holding components, activated and
// deactivated like Unity's (Awake, OnEnable and OnDisable follow the hierarchy's active state).
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal readonly List<Component> ComponentList = new List<Component>();
		internal Scene m_oScene;
		bool m_bActiveSelf = true;
		Transform m_oTransform;

		/// <summary>
		/// Any string is accepted here, whereas Unity throws when a tag that is not defined in the
		/// project is assigned.
		/// </summary>
		public string tag = "Untagged";
		public int layer;

		public GameObject(string name) : this(name, new Type[0]) { }

		public GameObject(string name, params Type[] components)
		{
			this.name = name;
			m_oScene = SceneManager.SceneForNewObjects;
			EngineHost.Register(this);
			bool bRect = components.Any(t => typeof(RectTransform).IsAssignableFrom(t));
			m_oTransform = bRect ? new RectTransform() : new Transform();
			m_oTransform.Attach(this);
			ComponentList.Add(m_oTransform);
			foreach (Type t in components)
			{
				if (!typeof(Transform).IsAssignableFrom(t)) AddComponent(t);
			}
		}

		public Transform transform { get { return m_oTransform; } }
		public GameObject gameObject { get { return this; } }
		public Scene scene { get { return m_oScene; } }
		public bool activeSelf { get { return m_bActiveSelf; } }

		public bool activeInHierarchy
		{
			get
			{
				if (m_bDestroyed || !m_bActiveSelf) return false;
				Transform p = m_oTransform.parent;
				return p == null || p.gameObject.activeInHierarchy;
			}
		}

		public void SetActive(bool value)
		{
			if (m_bActiveSelf == value) return;
			bool bWas = activeInHierarchy;
			m_bActiveSelf = value;
			EngineHost.HierarchyActiveChanged(this, bWas);
		}

		internal void MoveToScene(Scene s)
		{
			m_oScene = s;
			foreach (Transform c in m_oTransform.Children) c.gameObject.MoveToScene(s);
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

		public Component AddComponent(Type type)
		{
			Component c = (Component)Activator.CreateInstance(type, true);
			AddExisting(c);
			return c;
		}

		internal void AddExisting(Component c)
		{
			if (c is Transform)
			{
				// a RectTransform replaces the plain Transform, keeping the place in the hierarchy
				Transform t = (Transform)c;
				t.CopyFrom(m_oTransform);
				ComponentList[0] = t;
				m_oTransform = t;
				t.Attach(this);
				return;
			}
			c.Attach(this);
			ComponentList.Add(c);
			EngineHost.ComponentAdded(c);
		}

		internal void RemoveComponent(Component c) { ComponentList.Remove(c); }

		public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }

		public Component GetComponent(Type type)
		{
			foreach (Component c in ComponentList)
			{
				if (!c.m_bDestroyed && type.IsInstanceOfType(c)) return c;
			}
			return null;
		}

		public T[] GetComponents<T>()
		{
			return ComponentList.Where(c => !c.m_bDestroyed && c is T).Cast<T>().ToArray();
		}

		public T GetComponentInChildren<T>() { return GetComponentInChildren<T>(false); }

		public T GetComponentInChildren<T>(bool includeInactive)
		{
			return GetComponentsInChildren<T>(includeInactive).FirstOrDefault();
		}

		public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }

		public T[] GetComponentsInChildren<T>(bool includeInactive)
		{
			List<T> aoResult = new List<T>();
			Collect(this, includeInactive, aoResult);
			return aoResult.ToArray();
		}

		static void Collect<T>(GameObject go, bool includeInactive, List<T> result)
		{
			if (!includeInactive && !go.activeInHierarchy) return;
			result.AddRange(go.GetComponents<T>());
			foreach (Transform c in go.m_oTransform.Children) Collect(c.gameObject, includeInactive, result);
		}

		public T GetComponentInParent<T>()
		{
			// Inactive parents are searched too in this stub, whereas Unity's parameterless
			// GetComponentInParent returns components only on active GameObjects.
			for (Transform t = m_oTransform; t != null; t = t.parent)
			{
				T c = t.gameObject.GetComponent<T>();
				if (c != null) return c;
			}
			return default(T);
		}

		public static GameObject Find(string name)
		{
			foreach (GameObject go in EngineHost.LiveObjects())
			{
				if (!go.activeInHierarchy) continue;
				if (name.Contains("/"))
				{
					string sPath = name.TrimStart('/');
					string sFirst = sPath.Split('/')[0];
					if (go.transform.parent == null && go.name == sFirst)
					{
						Transform t = sPath.Length == sFirst.Length ? go.transform : go.transform.Find(sPath.Substring(sFirst.Length + 1));
						if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
					}
				}
				else if (go.name == name)
				{
					return go;
				}
			}
			return null;
		}

		public static GameObject FindGameObjectWithTag(string tag) { return FindGameObjectsWithTag(tag).FirstOrDefault(); }

		public static GameObject[] FindGameObjectsWithTag(string tag)
		{
			// A tag that is not defined gives an empty array (and null from FindGameObjectWithTag)
			// in this stub, unlike Unity, which throws.
			return EngineHost.LiveObjects().Where(go => go.activeInHierarchy && go.tag == tag).ToArray();
		}
	}
}
