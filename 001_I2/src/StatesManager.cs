/*
 * Switches whole state machines on and off by name (an enabled machine starts again from its
 * initial state) and freezes the game for a moment by slowing time.
 */
using UnityEngine;

public class StatesManager : SceneSingleton<StatesManager>
{
	float m_fFreezeTimer;

	public void SetMachineEnabled(string _sMachine, bool _bEnabled)
	{
		foreach (StateMachine oMachine in FindObjectsOfType<StateMachine>())
		{
			if (oMachine.name != _sMachine)
			{
				continue;
			}
			if (_bEnabled)
			{
				oMachine.enabled = true;
				oMachine.restart();
			}
			else
			{
				oMachine.stop();
				oMachine.enabled = false;
			}
		}
	}

	/// <summary>Runs the game at _fTimeScale (stopped by default) for _fTime real seconds.</summary>
	public void freezeGame(float _fTime, float _fTimeScale = 0f)
	{
		Time.timeScale = _fTimeScale;
		m_fFreezeTimer = _fTime;
	}

	void Update()
	{
		if (m_fFreezeTimer > 0f)
		{
			m_fFreezeTimer -= Time.unscaledDeltaTime;
			if (m_fFreezeTimer <= 0f)
			{
				Time.timeScale = 1f;
			}
		}
	}
}
