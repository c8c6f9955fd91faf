// Stand-in for Unity's UnityEngine.Component, Behaviour and MonoBehaviour. The engine stand-in calls a
// behaviour's Awake, OnEnable, Start, Update, LateUpdate, OnDisable and OnDestroy by reflection, as
// Unity does (see EngineHost).

namespace UnityEngine
{
	public class Component : Object
	{
		GameObject m_oGameObject;

		internal void Attach(GameObject go) { m_oGameObject = go; }

		public GameObject gameObject { get { return m_oGameObject; } }
		public Transform transform { get { return m_oGameObject != null ? m_oGameObject.transform : null; } }

		public override string name
		{
			get { return m_oGameObject != null ? m_oGameObject.name : base.name; }
			set { if (m_oGameObject != null) m_oGameObject.name = value; else base.name = value; }
		}

		public T GetComponent<T>() { return m_oGameObject.GetComponent<T>(); }
		public T[] GetComponents<T>() { return m_oGameObject.GetComponents<T>(); }
		public T GetComponentInChildren<T>() { return m_oGameObject.GetComponentInChildren<T>(); }
		public T[] GetComponentsInChildren<T>() { return m_oGameObject.GetComponentsInChildren<T>(); }
		public T[] GetComponentsInChildren<T>(bool includeInactive) { return m_oGameObject.GetComponentsInChildren<T>(includeInactive); }
		public T GetComponentInParent<T>() { return m_oGameObject.GetComponentInParent<T>(); }
	}

	public class Behaviour : Component
	{
		bool m_bEnabled = true;

		public bool enabled
		{
			get { return m_bEnabled; }
			set
			{
				if (m_bEnabled == value) return;
				m_bEnabled = value;
				EngineHost.EnabledChanged(this);
			}
		}

		public bool isActiveAndEnabled { get { return m_bEnabled && gameObject != null && gameObject.activeInHierarchy; } }
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool m_bAwoken;
		internal bool m_bOnEnableCalled;
		internal bool m_bStarted;
	}
}
