// Stand-in for Unity UI's UnityEngine.UI.Selectable and Button: interactable state, selection through the
// EventSystem, and the button's click event.
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public class Selectable : MonoBehaviour
	{
		[SerializeField] bool m_Interactable = true;

		public bool interactable { get { return m_Interactable; } set { m_Interactable = value; } }

		public bool IsActive() { return isActiveAndEnabled; }
		public bool IsInteractable() { return interactable; }

		public void Select()
		{
			if (EventSystem.current != null) EventSystem.current.SetSelectedGameObject(gameObject);
		}

		/// <summary>Unity moves the selection to a neighbour found from the layout; the stand-in has no layout, so it stays.</summary>
		public virtual void OnMove(AxisEventData eventData) { }
	}

	public class Button : Selectable
	{
		public class ButtonClickedEvent : UnityEvent { }

		public ButtonClickedEvent onClick { get; } = new ButtonClickedEvent();
	}
}
