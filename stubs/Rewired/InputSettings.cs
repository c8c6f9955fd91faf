// Stand-in for Rewired's input settings (what the Rewired Input Manager holds in a Unity scene): the
// actions, players, the pad's elements and the default keyboard and joystick maps per category, read from
// InputSettings.json beside the program (001_I2/InputSettings.json, copied by Game.csproj).
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using System.Text.Json.Serialization;
using UnityEngine;

namespace Rewired
{
	internal class InputSettings
	{
		public class ActionData { public int id; public string name; public InputActionType type; }
		public class PlayerData { public int id; public string name; public bool keyboard; public bool joysticks; }
		public class ElementData { public int id; public string name; public ControllerElementType type; }
		public class JoystickData { public Guid hardwareGuid; public List<ElementData> elements; }

		/// <summary>One default binding: a key (keyboard) or a pad element by name (joystick), to an action.</summary>
		public class BindingData
		{
			public string action;
			public KeyCode key;
			public string element;
			public Pole pole;
			public AxisRange range;
		}

		public List<ActionData> actions;
		public List<PlayerData> players;
		public JoystickData joystick;
		public Dictionary<string, List<BindingData>> keyboardMaps;
		public Dictionary<string, List<BindingData>> joystickMaps;
		/// <summary>GetButtonRepeating: seconds held before the first repeat, then repeats per second.</summary>
		public float buttonRepeatDelay;
		public float buttonRepeatRate;

		public static InputSettings Load()
		{
			JsonSerializerOptions oOptions = new JsonSerializerOptions { IncludeFields = true };
			oOptions.Converters.Add(new JsonStringEnumConverter());
			string sPath = Path.Combine(AppContext.BaseDirectory, "InputSettings.json");
			return JsonSerializer.Deserialize<InputSettings>(File.ReadAllText(sPath), oOptions);
		}
	}
}
