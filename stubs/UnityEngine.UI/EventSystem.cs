// Stand-in for Unity UI's UnityEngine.EventSystems: the EventSystem's current selection and the move event
// data. No input module: nothing sends events by itself.
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
	public class EventSystem : MonoBehaviour
	{
		static readonly List<EventSystem> s_aoEnabled = new List<EventSystem>();

		/// <summary>The first enabled EventSystem, as in Unity.</summary>
		public static EventSystem current { get { return s_aoEnabled.Count > 0 ? s_aoEnabled[0] : null; } }

		public GameObject currentSelectedGameObject { get; private set; }

		public void SetSelectedGameObject(GameObject selected) { currentSelectedGameObject = selected; }

		void OnEnable() { s_aoEnabled.Add(this); }
		void OnDisable() { s_aoEnabled.Remove(this); }
	}

	public enum MoveDirection { Left, Up, Right, Down }

	/// <summary>No input module here, so nothing creates move events; the game only overrides the handler that takes them.</summary>
	public class AxisEventData
	{
		public MoveDirection moveDir { get; set; }
	}
}
