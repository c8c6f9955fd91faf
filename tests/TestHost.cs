// Test helper: a fresh engine stand-in per test (objects, scenes, time, input, save folders), small builders
// of scene objects and their event listeners, and presses of keys and pad buttons. Tests share static engine state, so they run one at a time.
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using Rewired;
using TMPro;
using UnityEngine;
using UnityEngine.Events;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

public static class TestHost
{
	// Pad buttons (InputSettings.json): A submits and passes, B cancels, X deletes and hits, Y randoms and jumps
	public const int A = 2, B = 3, X = 4, Y = 5, LB = 6, RB = 7, START = 9, LEFT = 12, RIGHT = 13;

	/// <summary>Destroys everything and points the game's data folders (persistent data, documents) at a new temp folder.</summary>
	public static void Reset()
	{
		EngineHost.Reset();
		ReInput.Reset();
		string sDir = Path.Combine(Path.GetTempPath(), "gametest-" + Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(Path.Combine(sDir, "Documents"));
		Environment.SetEnvironmentVariable("HOME", sDir);
		Application.persistentDataPath = Path.Combine(sDir, "data");
		Debug.s_bEnabled = false;
	}

	/// <summary>A new inactive object (so fields can be set before Awake); Activate it when filled.</summary>
	public static GameObject Inactive(string _sName, Transform _oParent = null)
	{
		GameObject go = Child(_oParent, _sName);
		go.SetActive(false);
		return go;
	}

	/// <summary>A new object under _oParent (none: at the root) with the components; under an inactive parent they wake with it.</summary>
	public static GameObject Child(Transform _oParent, string _sName, params Type[] _aeTypes)
	{
		GameObject go = new GameObject(_sName);
		if (_oParent != null) go.transform.SetParent(_oParent, false);
		foreach (Type eType in _aeTypes) go.AddComponent(eType);
		return go;
	}

	/// <summary>A new object holding the other components, then T.</summary>
	public static T Add<T>(Transform _oParent, string _sName, params Type[] _aeMore) where T : Component
	{
		return Child(_oParent, _sName, _aeMore).AddComponent<T>();
	}

	public static TextMeshProUGUI Text(Transform _oParent, string _sName = "label")
	{
		return Add<TextMeshProUGUI>(_oParent, _sName);
	}

	/// <summary>A machine with its states (the first is entered first).</summary>
	public static MachineState[] Machine(string name, Transform parent, params string[] states)
	{
		Transform m = Add<StateMachine>(parent, name).transform;
		return states.Select(s => Add<MachineState>(m, s)).ToArray();
	}

	/// <summary>
	/// Fills the component's empty scene references as a scene's would be: new child objects, transforms and
	/// components (avatars are rigs, page markers filled too), arrays of n of them. States and machines are left.
	/// </summary>
	public static T Fill<T>(T c, int n) where T : Component
	{
		foreach (FieldInfo f in c.GetType().GetFields())
		{
			Type e = f.FieldType.IsArray ? f.FieldType.GetElementType() : f.FieldType;
			if (f.GetValue(c) != null || (e != typeof(GameObject) && !typeof(Component).IsAssignableFrom(e)) || e == typeof(MachineState) || e == typeof(StateMachine)) continue;
			Func<int, object> make = i => e == typeof(GameObject) ? Child(c.transform, f.Name + i) : e == typeof(Transform) ? Child(c.transform, f.Name + i).transform
				: e == typeof(Avatar) ? AvatarScenes.Rig(c.transform, Avatar.eAvatarType.GAME) : e == typeof(PageMarker) ? Fill(Add<PageMarker>(c.transform, f.Name), 1)
				: (object)Child(c.transform, f.Name + i, e).GetComponent(e);
			Array a = Array.CreateInstance(e, f.FieldType.IsArray ? n : 1);
			for (int i = 0; i < a.Length; i++) a.SetValue(make(i), i);
			f.SetValue(c, f.FieldType.IsArray ? a : a.GetValue(0));
		}
		return c;
	}

	/// <summary>A scene's listener of a game event (EventManager outlives the scenes): it goes with _oOwner.</summary>
	public static void Listen(Transform _oOwner, string _sEvent, UnityAction _oAction)
	{
		SceneListener oListener = Add<SceneListener>(_oOwner, _sEvent);
		oListener.m_sEvent = _sEvent;
		oListener.m_oAction = _oAction;
		EventManager.Instance.StartListening(_sEvent, _oAction);
	}

	public class SceneListener : MonoBehaviour
	{
		public string m_sEvent;
		public UnityAction m_oAction;

		void OnDestroy()
		{
			if (EventManager.Instance != null) EventManager.Instance.StopListening(m_sEvent, m_oAction);
		}
	}

	/// <summary>Sets a field, public or not, as the inspector would.</summary>
	public static void Set(object _oTarget, string _sField, object _oValue)
	{
		_oTarget.GetType().GetField(_sField, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).SetValue(_oTarget, _oValue);
	}

	public static void Frames(int _iCount, float _fDelta = 1f / 60f)
	{
		for (int i = 0; i < _iCount; i++) EngineHost.RunFrame(_fDelta);
	}

	/// <summary>Presses and releases a key, a frame each (more after the release if asked).</summary>
	public static void Press(KeyCode _eKey, int _iFrames = 1)
	{
		Input.PressKey(_eKey);
		EngineHost.RunFrame();
		Input.ReleaseKey(_eKey);
		Frames(_iFrames);
	}

	/// <summary>Presses and releases a pad button, a frame each.</summary>
	public static void Press(Joystick _oPad, int _iButton)
	{
		_oPad.SetButtonValue(_iButton, true);
		EngineHost.RunFrame();
		_oPad.SetButtonValue(_iButton, false);
		EngineHost.RunFrame();
	}

	/// <summary>A pad plugged in that joins (A) as the next player (its slot is the player index); axis 0/1 = left stick.</summary>
	public static Joystick JoinPad()
	{
		Joystick oPad = ReInput.controllers.ConnectJoystick();
		RewiredManager.Instance.AllowPlayerJoining(true);
		Press(oPad, A);
		RewiredManager.Instance.AllowPlayerJoining(false);
		return oPad;
	}
}
