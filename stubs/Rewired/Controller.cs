// Stand-in for Rewired's Controller, Keyboard and Joystick. The keyboard reads UnityEngine.Input's key
// state (element id = KeyCode); a joystick's button and axis values are set by a host
// (ReInput.controllers.ConnectJoystick gives one), by element id as listed in InputSettings.json.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Rewired
{
	public abstract class Controller
	{
		internal Controller(int id, ControllerType type, Guid hardwareTypeGuid)
		{
			this.id = id;
			this.type = type;
			this.hardwareTypeGuid = hardwareTypeGuid;
		}

		public int id { get; private set; }
		public ControllerType type { get; private set; }
		public Guid hardwareTypeGuid { get; private set; }

		/// <summary>The element ids of this controller, with their type.</summary>
		internal abstract IEnumerable<KeyValuePair<int, ControllerElementType>> Elements { get; }
		internal abstract float GetElementValue(int elementIdentifierId);
		internal abstract string GetElementName(int elementIdentifierId);
	}

	public sealed class Keyboard : Controller
	{
		static readonly KeyCode[] s_aeKeys = Enum.GetValues(typeof(KeyCode)).Cast<KeyCode>()
			.Where(k => k > KeyCode.None).Distinct().ToArray();

		internal Keyboard() : base(0, ControllerType.Keyboard, Guid.Empty) { }

		public bool GetKey(KeyCode key) { return Input.GetKey(key); }

		internal override IEnumerable<KeyValuePair<int, ControllerElementType>> Elements
		{
			get { return s_aeKeys.Select(k => new KeyValuePair<int, ControllerElementType>((int)k, ControllerElementType.Button)); }
		}

		internal override float GetElementValue(int elementIdentifierId) { return GetKey((KeyCode)elementIdentifierId) ? 1f : 0f; }
		internal override string GetElementName(int elementIdentifierId) { return ((KeyCode)elementIdentifierId).ToString(); }
	}

	public sealed class Joystick : Controller
	{
		readonly List<InputSettings.ElementData> m_aoElements;
		readonly Dictionary<int, float> m_afValues = new Dictionary<int, float>();
		readonly float[] m_afMotor = new float[2];
		readonly float[] m_afMotorEnd = new float[2];

		internal Joystick(int id, InputSettings.JoystickData data) : base(id, ControllerType.Joystick, data.hardwareGuid)
		{
			m_aoElements = data.elements;
		}

		/// <summary>Host API of the stand-in: presses or releases a button.</summary>
		public void SetButtonValue(int elementIdentifierId, bool value) { m_afValues[elementIdentifierId] = value ? 1f : 0f; }

		/// <summary>Host API of the stand-in: moves an axis (-1..1; up and right are positive).</summary>
		public void SetAxisValue(int elementIdentifierId, float value) { m_afValues[elementIdentifierId] = Mathf.Clamp(value, -1f, 1f); }

		/// <summary>Runs a motor at a level for duration seconds (until stopped when duration is 0).</summary>
		public void SetVibration(int motorIndex, float motorLevel, float duration = 0f, bool stopOtherMotors = false)
		{
			if (stopOtherMotors) StopVibration();
			m_afMotor[motorIndex] = Mathf.Clamp01(motorLevel);
			m_afMotorEnd[motorIndex] = duration > 0f ? Time.unscaledTime + duration : float.MaxValue;
		}

		public float GetVibration(int motorIndex) { return m_afMotor[motorIndex]; }

		public void StopVibration() { Array.Clear(m_afMotor, 0, m_afMotor.Length); }

		internal void UpdateVibration()
		{
			for (int i = 0; i < m_afMotor.Length; i++)
			{
				if (Time.unscaledTime >= m_afMotorEnd[i]) m_afMotor[i] = 0f;
			}
		}

		internal override IEnumerable<KeyValuePair<int, ControllerElementType>> Elements
		{
			get { return m_aoElements.Select(e => new KeyValuePair<int, ControllerElementType>(e.id, e.type)); }
		}

		internal override float GetElementValue(int elementIdentifierId)
		{
			float f;
			return m_afValues.TryGetValue(elementIdentifierId, out f) ? f : 0f;
		}

		internal override string GetElementName(int elementIdentifierId)
		{
			InputSettings.ElementData e = m_aoElements.FirstOrDefault(x => x.id == elementIdentifierId);
			return e != null ? e.name : string.Empty;
		}

		internal int GetElementId(string name) { return m_aoElements.First(e => e.name == name).id; }
	}
}
