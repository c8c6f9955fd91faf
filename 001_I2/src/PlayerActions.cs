/*
 * Holds editor-assigned references to the player's machine states, grouped under NORMAL, AIR and
 * BLOCKER AI headers, plus a shared move-direction vector. The class has no methods, so every
 * value here comes from the inspector or from other components writing these public fields.
 */
using UnityEngine;

public class PlayerActions : MonoBehaviour
{
	//
	// NORMAL
	//
	[Header("NORMAL")]
	public MachineState m_oWait;
	public MachineState m_oWaitReaction;
	public MachineState m_oMove;

	public MachineState m_oSpecialShot;
	public MachineState m_oQuickPass;

	public MachineState m_oHit;
	public MachineState m_oPass;
	public MachineState m_oAlt;
	public MachineState m_oThrow;
	public MachineState m_oDive;

	public MachineState m_oTryHit;
	public MachineState m_oTryPass;
	public MachineState m_oTryAlt;

	//
	// AIR
	//
	[Header("AIR")]
	public MachineState m_oJump;
	public MachineState m_oAir;

	public MachineState m_oAirHit;
	public MachineState m_oAirPass;
	public MachineState m_oAirAlt;

	//
	// BLOCKER AI
	//
	[Header("BLOCKER AI")]
	public MachineState m_oAIBlocker;
	public MachineState m_oAIBlockerSupport;

	// COMMON

	public FENVERIXVector2 m_vMoveDirection;
}
