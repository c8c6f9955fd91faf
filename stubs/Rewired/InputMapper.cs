// Stand-in for Rewired's InputMapper: once started on a controller map, it listens (polled once a frame by
// ReInput) for the next key or button newly pressed on that map's controller (or axis, with allowAxes), binds
// it to the context's action in place of actionElementMapToReplace (or as a new element map), goes back to
// Idle and raises InputMappedEvent. It does not time out and does not check for conflicts.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Rewired
{
	public class InputMapper
	{
		public enum Status { Idle, Listening }

		public class Options
		{
			public bool allowAxes { get; set; } = true;
			// set by the game, not read: the stand-in has no mouse and does not check for conflicts
			public bool ignoreMouseXAxis { get; set; }
			public bool ignoreMouseYAxis { get; set; }
			public bool checkForConflicts { get; set; }
		}

		public class Context
		{
			public int actionId { get; set; }
			public AxisRange actionRange { get; set; }
			public ControllerMap controllerMap { get; set; }
			public ActionElementMap actionElementMapToReplace { get; set; }
		}

		public class InputMappedEventData
		{
			internal InputMappedEventData(ActionElementMap actionElementMap)
			{
				this.actionElementMap = actionElementMap;
			}

			public ActionElementMap actionElementMap { get; private set; }
		}

		static readonly List<InputMapper> s_aoListening = new List<InputMapper>();

		Context m_oContext;
		HashSet<int> m_aiHeld = new HashSet<int>();

		public Options options { get; } = new Options();
		public Status status { get; private set; }

		public event Action<InputMappedEventData> InputMappedEvent;

		public bool Start(Context context)
		{
			if (context == null || context.controllerMap == null) return false;
			Stop();
			m_oContext = context;
			m_aiHeld = Active();
			status = Status.Listening;
			s_aoListening.Add(this);
			return true;
		}

		public void Stop()
		{
			status = Status.Idle;
			s_aoListening.Remove(this);
		}

		public void RemoveAllEventListeners() { InputMappedEvent = null; }

		internal static void PollAll()
		{
			foreach (InputMapper m in s_aoListening.ToArray()) m.Poll();
		}

		internal static void StopAll()
		{
			foreach (InputMapper m in s_aoListening.ToArray()) m.Stop();
		}

		/// <summary>The elements pressed now: buttons and keys, and axes past half way when axes are allowed.</summary>
		HashSet<int> Active()
		{
			Controller c = m_oContext.controllerMap.controller;
			return new HashSet<int>(c.Elements.Where(e => e.Value == ControllerElementType.Button
				? c.GetElementValue(e.Key) != 0f
				: options.allowAxes && Math.Abs(c.GetElementValue(e.Key)) >= 0.5f).Select(e => e.Key));
		}

		void Poll()
		{
			HashSet<int> aiNow = Active();
			int iPressed = aiNow.Where(i => !m_aiHeld.Contains(i)).DefaultIfEmpty(-1).First();
			m_aiHeld = aiNow;
			if (iPressed < 0) return;

			Stop();
			Controller c = m_oContext.controllerMap.controller;
			ControllerElementType eType = c.Elements.First(e => e.Key == iPressed).Value;
			InputAction oAction = ReInput.mapping.GetAction(m_oContext.actionId);
			AxisRange eRange = AxisRange.Full;
			if (eType == ControllerElementType.Axis && (oAction.type == InputActionType.Button || m_oContext.actionRange != AxisRange.Full))
			{
				eRange = c.GetElementValue(iPressed) > 0f ? AxisRange.Positive : AxisRange.Negative;
			}
			Pole ePole = m_oContext.actionRange == AxisRange.Negative ? Pole.Negative : Pole.Positive;

			ControllerMap oMap = m_oContext.controllerMap;
			ActionElementMap oReplace = m_oContext.actionElementMapToReplace;
			ActionElementMap oMapped;
			if (oReplace != null && oMap.ReplaceElementMap(oReplace.id, m_oContext.actionId, ePole, iPressed, eType, eRange, false))
			{
				oMapped = oMap.GetElementMap(oReplace.id);
			}
			else
			{
				oMapped = oMap.CreateElementMap(m_oContext.actionId, ePole, iPressed, eType, eRange, false);
			}
			if (InputMappedEvent != null) InputMappedEvent(new InputMappedEventData(oMapped));
		}
	}
}
