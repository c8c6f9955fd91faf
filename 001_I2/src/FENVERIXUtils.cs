/*
 * Functions of the FENVERIX parts: playing the timed events grouped under an object, and handing
 * a player to a human controller.
 */
using UnityEngine;

public static class FENVERIXUtils
{
	/// <summary>Plays the enabled timed events on _oRoot's object (and on its descendants with _bIncludeChildren).</summary>
	public static void playEvents(this Transform _oRoot, bool _bIncludeChildren = false)
	{
		if (_oRoot == null)
		{
			return;
		}
		TimedEvent[] aoEvents = _bIncludeChildren ? _oRoot.GetComponentsInChildren<TimedEvent>(true) : _oRoot.GetComponents<TimedEvent>();
		foreach (TimedEvent oEvent in aoEvents)
		{
			if (oEvent.m_oOwner == null)
			{
				oEvent.updateParentReferences();
			}
			if (oEvent.enabled)
			{
				oEvent.play();
			}
		}
	}

	/// <summary>Hands the player to the human with that controller index.</summary>
	public static void setPlayerIndex(PlayerEntity _oPlayer, int _iIndex)
	{
		_oPlayer.m_iTeam = eTeam.Players;
		_oPlayer.m_iPlayerIndex = _iIndex;
		_oPlayer.initializePlayerOrAI();
	}
}
