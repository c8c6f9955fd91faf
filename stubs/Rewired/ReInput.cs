// Stand-in for Rewired's ReInput: the players, actions and controllers, set up from InputSettings.json at
// first use. Like Rewired's input manager from the scene's start, it polls the devices once a frame from
// EngineHost.FrameStarted (players' actions, vibration time-outs, listening InputMappers) from the first
// frame after its first use or Reset on. A host connects pads with controllers.ConnectJoystick: like
// Rewired's auto-assignment, a new pad goes to the first player that takes joysticks and has none.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Rewired
{
	public static class ReInput
	{
		static InputSettings s_oSettings;
		static readonly List<Player> s_aoPlayers = new List<Player>();
		static readonly List<InputAction> s_aoActions = new List<InputAction>();
		static readonly List<Joystick> s_aoJoysticks = new List<Joystick>();
		static Keyboard s_oKeyboard;
		static int s_iNextJoystickId;

		static ReInput()
		{
			EngineHost.FrameStarted += Tick;
		}

		public static PlayerHelper players { get { Init(); return new PlayerHelper(); } }
		public static MappingHelper mapping { get { Init(); return new MappingHelper(); } }
		public static ControllerHelper controllers { get { Init(); return new ControllerHelper(); } }

		/// <summary>Drops players, pads, maps and listeners; the settings are read again at the next use.</summary>
		public static void Reset()
		{
			InputMapper.StopAll();
			s_oSettings = null;
			s_aoPlayers.Clear();
			s_aoActions.Clear();
			s_aoJoysticks.Clear();
			s_oKeyboard = null;
			s_iNextJoystickId = 0;
		}

		static void Init()
		{
			if (s_oSettings != null) return;
			s_oSettings = InputSettings.Load();
			foreach (InputSettings.ActionData a in s_oSettings.actions) s_aoActions.Add(new InputAction(a.id, a.name, a.type));
			s_oKeyboard = new Keyboard();
			foreach (InputSettings.PlayerData pd in s_oSettings.players)
			{
				Player p = new Player(pd.id, pd.name);
				s_aoPlayers.Add(p);
				if (pd.keyboard) p.controllers.AddController(s_oKeyboard, false);
			}
			// twice, so that keys already held are not taken for presses
			Poll();
			Poll();
		}

		static void Tick()
		{
			Init();
			Poll();
			foreach (Joystick j in s_aoJoysticks) j.UpdateVibration();
			InputMapper.PollAll();
		}

		static void Poll()
		{
			foreach (Player p in s_aoPlayers) p.Update(s_aoActions, s_oSettings.buttonRepeatDelay, s_oSettings.buttonRepeatRate);
		}

		/// <summary>The default maps of a controller for each category, from the settings, in layout "Default".</summary>
		internal static List<ControllerMap> CreateDefaultMaps(Controller controller)
		{
			List<ControllerMap> aoMaps = new List<ControllerMap>();
			Dictionary<string, List<InputSettings.BindingData>> aoDefaults =
				controller.type == ControllerType.Keyboard ? s_oSettings.keyboardMaps : s_oSettings.joystickMaps;
			Joystick oJoystick = controller as Joystick;
			foreach (var oCategory in aoDefaults)
			{
				ControllerMap m = new ControllerMap(controller, oCategory.Key, "Default");
				foreach (InputSettings.BindingData b in oCategory.Value)
				{
					int iAction = s_aoActions.First(a => a.name == b.action).id;
					if (oJoystick == null)
					{
						m.CreateElementMap(iAction, b.pole, (int)b.key, ControllerElementType.Button, AxisRange.Full, false);
						continue;
					}
					int iElement = oJoystick.GetElementId(b.element);
					ControllerElementType eType = s_oSettings.joystick.elements.First(e => e.id == iElement).type;
					m.CreateElementMap(iAction, b.pole, iElement, eType, b.range, false);
				}
				aoMaps.Add(m);
			}
			return aoMaps;
		}

		public sealed class PlayerHelper
		{
			internal PlayerHelper() { }

			public IList<Player> GetPlayers() { return s_aoPlayers.ToArray(); }
			public Player GetPlayer(string name) { return s_aoPlayers.FirstOrDefault(p => p.name == name); }
		}

		public sealed class MappingHelper
		{
			internal MappingHelper() { }

			public InputAction GetAction(string name) { return s_aoActions.FirstOrDefault(a => a.name == name); }
			public InputAction GetAction(int actionId) { return s_aoActions.FirstOrDefault(a => a.id == actionId); }
		}

		public sealed class ControllerHelper
		{
			internal ControllerHelper() { }

			public IList<Joystick> Joysticks { get { return s_aoJoysticks.ToArray(); } }

			/// <summary>Host API of the stand-in: plugs in a pad of the settings' kind and assigns it.</summary>
			public Joystick ConnectJoystick()
			{
				Joystick j = new Joystick(s_iNextJoystickId++, s_oSettings.joystick);
				s_aoJoysticks.Add(j);
				InputSettings.PlayerData pd = s_oSettings.players.FirstOrDefault(d => d.joysticks && GetPlayerById(d.id).controllers.joystickCount == 0);
				if (pd != null) GetPlayerById(pd.id).controllers.AddController(j, false);
				return j;
			}

			/// <summary>Host API of the stand-in: unplugs a pad; its players lose it and its maps.</summary>
			public void DisconnectJoystick(Joystick joystick)
			{
				if (!s_aoJoysticks.Remove(joystick)) return;
				foreach (Player p in s_aoPlayers) p.controllers.RemoveController(joystick);
			}

			static Player GetPlayerById(int id) { return s_aoPlayers.First(p => p.id == id); }
		}
	}

	public class InputAction
	{
		internal InputAction(int id, string name, InputActionType type)
		{
			this.id = id;
			this.name = name;
			this.type = type;
		}

		public int id { get; private set; }
		public string name { get; private set; }
		public InputActionType type { get; private set; }
	}
}
