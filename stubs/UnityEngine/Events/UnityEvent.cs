// Stand-in for Unity's UnityEngine.Events: runtime listeners added and removed by delegate, called in order;
// a listener whose target is a destroyed UnityEngine.Object is skipped.
using System.Collections.Generic;

namespace UnityEngine.Events
{
	public delegate void UnityAction();
	public delegate void UnityAction<T0>(T0 arg0);
	public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

	public class UnityEvent
	{
		readonly List<UnityAction> m_aoListeners = new List<UnityAction>();

		public void AddListener(UnityAction call) { m_aoListeners.Add(call); }
		public void RemoveListener(UnityAction call) { m_aoListeners.Remove(call); }
		public void RemoveAllListeners() { m_aoListeners.Clear(); }

		internal static bool Live(System.Delegate call)
		{
			Object target = call.Target as Object;
			return ReferenceEquals(target, null) || target != null;
		}

		public void Invoke()
		{
			foreach (UnityAction a in m_aoListeners.ToArray()) if (Live(a)) a();
		}
	}

	public class UnityEvent<T0>
	{
		readonly List<UnityAction<T0>> m_aoListeners = new List<UnityAction<T0>>();

		public void AddListener(UnityAction<T0> call) { m_aoListeners.Add(call); }

		public void Invoke(T0 arg0)
		{
			foreach (UnityAction<T0> a in m_aoListeners.ToArray()) if (UnityEvent.Live(a)) a(arg0);
		}
	}
}
