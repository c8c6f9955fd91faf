// Test helper: a fresh engine stand-in per test (objects, scenes, time, input, save folders) and
// small builders for scene objects. Tests share static engine state, so they run one at a time.
using System;
using System.IO;
using UnityEngine;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

public static class TestHost
{
	/// <summary>Destroys everything and points the game's data folders (persistent data, documents) at a new temp folder.</summary>
	public static string Reset()
	{
		EngineHost.Reset();
		Rewired.ReInput.Reset();
		string sDir = Path.Combine(Path.GetTempPath(), "gametest-" + Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(Path.Combine(sDir, "Documents"));
		Environment.SetEnvironmentVariable("HOME", sDir);
		Application.persistentDataPath = Path.Combine(sDir, "data");
		Debug.s_bEnabled = false;
		return sDir;
	}

	/// <summary>A new inactive object (so fields can be set before Awake); Activate it when filled.</summary>
	public static GameObject Inactive(string _sName, Transform _oParent = null)
	{
		GameObject go = new GameObject(_sName);
		go.SetActive(false);
		if (_oParent != null) go.transform.SetParent(_oParent, false);
		return go;
	}

	public static T Add<T>(GameObject _oObject) where T : Component
	{
		return _oObject.AddComponent<T>();
	}

	public static GameObject Child(Transform _oParent, string _sName)
	{
		GameObject go = new GameObject(_sName);
		go.transform.SetParent(_oParent, false);
		return go;
	}

	public static void Frames(int _iCount, float _fDelta = 1f / 60f)
	{
		for (int i = 0; i < _iCount; i++) EngineHost.RunFrame(_fDelta);
	}
}
