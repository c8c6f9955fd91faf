// Stand-in for Rewired's Player: reads its actions through the maps of the controllers assigned to it,
// once a frame (ReInput polls at the engine's frame start), and passes vibration to its joysticks.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Rewired
{
	/// <summary>
	/// Keeps, for each action id, the value read at the last Update and the one before, and answers
	/// the Get methods from that stored state, so GetButtonDown is true for a single Update only.
	/// Update walks every map of the assigned controllers: a button action takes its strongest
	/// element, an axis action the sum of its elements, and both are clamped to -1..1. An action
	/// name that does not exist logs an error, and reads as released with value zero, as does an
	/// action that Update has not yet seen.
	/// </summary>
	public class Player
	{
		class ActionState
		{
			public float m_fValue, m_fPrev, m_fNextRepeat;
			public bool m_bRepeat;
		}

		readonly Dictionary<int, ActionState> m_aoStates = new Dictionary<int, ActionState>();

		internal Player(int id, string name)
		{
			this.id = id;
			this.name = name;
			controllers = new ControllerHelper(this);
		}

		public int id { get; private set; }
		public string name { get; private set; }
		public ControllerHelper controllers { get; private set; }

		public bool GetButton(string actionName) { ActionState s = State(actionName); return s != null && Pressed(s.m_fValue); }
		public bool GetButtonDown(string actionName) { ActionState s = State(actionName); return s != null && Pressed(s.m_fValue) && !Pressed(s.m_fPrev); }
		public bool GetButtonUp(string actionName) { ActionState s = State(actionName); return s != null && !Pressed(s.m_fValue) && Pressed(s.m_fPrev); }

		/// <summary>True on the press, then every 1/buttonRepeatRate seconds once held for buttonRepeatDelay.</summary>
		public bool GetButtonRepeating(string actionName) { ActionState s = State(actionName); return s != null && s.m_bRepeat; }

		public float GetAxis(string actionName) { ActionState s = State(actionName); return s != null ? s.m_fValue : 0f; }

		public void SetVibration(int motorIndex, float motorLevel, float duration = 0f, bool stopOtherMotors = false)
		{
			foreach (Joystick j in controllers.Joysticks) j.SetVibration(motorIndex, motorLevel, duration, stopOtherMotors);
		}

		public void StopVibration()
		{
			foreach (Joystick j in controllers.Joysticks) j.StopVibration();
		}

		/// <summary>An axis past half way counts as a pressed button.</summary>
		static bool Pressed(float value) { return Mathf.Abs(value) >= 0.5f; }

		ActionState State(string actionName)
		{
			InputAction a = ReInput.mapping.GetAction(actionName);
			if (a == null)
			{
				Debug.LogError("Rewired: the action \"" + actionName + "\" does not exist.");
				return null;
			}
			ActionState s;
			return m_aoStates.TryGetValue(a.id, out s) ? s : null;
		}

		/// <summary>Reads every action from the enabled maps: a button action takes its strongest element, an axis the sum.</summary>
		internal void Update(IList<InputAction> actions, float repeatDelay, float repeatRate)
		{
			foreach (InputAction a in actions)
			{
				float f = 0f;
				foreach (ControllerMap m in controllers.maps.m_aoMaps)
				{
					foreach (ActionElementMap e in m.m_aoElementMaps)
					{
						if (e.actionId != a.id) continue;
						if (a.type == InputActionType.Button) f = Mathf.Max(f, Mathf.Abs(e.Value()));
						else f += e.Value();
					}
				}
				ActionState s;
				if (!m_aoStates.TryGetValue(a.id, out s)) m_aoStates[a.id] = s = new ActionState();
				s.m_fPrev = s.m_fValue;
				s.m_fValue = Mathf.Clamp(f, -1f, 1f);

				bool bNow = Pressed(s.m_fValue);
				s.m_bRepeat = bNow && (!Pressed(s.m_fPrev) || Time.unscaledTime >= s.m_fNextRepeat);
				if (bNow && !Pressed(s.m_fPrev)) s.m_fNextRepeat = Time.unscaledTime + repeatDelay;
				else if (s.m_bRepeat) s.m_fNextRepeat += 1f / repeatRate;
			}
		}

		public sealed class ControllerHelper
		{
			readonly Player m_oPlayer;
			readonly List<Controller> m_aoControllers = new List<Controller>();

			internal ControllerHelper(Player player)
			{
				m_oPlayer = player;
				maps = new MapHelper();
			}

			public MapHelper maps { get; private set; }
			public bool hasKeyboard { get { return m_aoControllers.Any(c => c.type == ControllerType.Keyboard); } }
			public int joystickCount { get { return Joysticks.Count; } }
			public IList<Joystick> Joysticks { get { return m_aoControllers.OfType<Joystick>().ToList(); } }

			public Controller GetController(ControllerType controllerType, int controllerId)
			{
				return m_aoControllers.FirstOrDefault(c => c.type == controllerType && c.id == controllerId);
			}

			public bool ContainsController(Controller controller) { return m_aoControllers.Contains(controller); }

			/// <summary>Assigns the controller and loads its default maps for this player.</summary>
			public void AddController(Controller controller, bool removeFromOtherPlayers)
			{
				if (removeFromOtherPlayers)
				{
					foreach (Player p in ReInput.players.GetPlayers())
					{
						if (p != m_oPlayer) p.controllers.RemoveController(controller);
					}
				}
				if (ContainsController(controller)) return;
				m_aoControllers.Add(controller);
				maps.m_aoMaps.AddRange(ReInput.CreateDefaultMaps(controller));
			}

			public bool RemoveController(Controller controller)
			{
				maps.m_aoMaps.RemoveAll(m => m.controller == controller);
				return m_aoControllers.Remove(controller);
			}

			public sealed class MapHelper
			{
				internal readonly List<ControllerMap> m_aoMaps = new List<ControllerMap>();

				internal MapHelper() { }

				public ControllerMap GetMap(ControllerType controllerType, int controllerId, string categoryName, string layoutName)
				{
					return m_aoMaps.FirstOrDefault(m => m.controller.type == controllerType && m.controller.id == controllerId
						&& m.categoryName == categoryName && m.layoutName == layoutName);
				}

				public IEnumerable<ControllerMap> GetAllMaps() { return m_aoMaps.ToArray(); }
			}
		}
	}
}
