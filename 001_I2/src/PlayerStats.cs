/*
 * A player's abilities: its movement and jump figures, and the AI's skills, which AITierManager
 * sets from the difficulty.
 */
using UnityEngine;

/// <summary>
/// Serializable lets Unity show and save these values inside a PlayerEntity's m_oStats in the
/// inspector, so the defaults below are only starting values.
/// </summary>
[System.Serializable]
public class PlayerStats
{
	[Header("BODY")]
	public float m_fMoveSpeed = 5f;							//!< Units per second
	public float m_fAirHeight = 1.5f;						//!< Height of the torso above the player's feet in the air
	public float m_fAirHitRange = 1f;						//!< Reach from the torso in the air
	public float m_fJumpToHitTime = 0.4f;					//!< Seconds from the jump to the hit
	public float m_fMaxLateralJumpSpeed = 3f;
	public float m_fDiveTime = 0.6f;
	public float m_fDiveDistance = 2f;
	public float m_fThrowTime = 0.5f;
	public float m_fThrowDistance = 1.5f;
	public FENVERIXVector2 m_vBlockSkillRange = new FENVERIXVector2();

	[Header("AI")]
	public FENVERIXVector2 m_fAIReactionTime = new FENVERIXVector2();
	/// <summary>
	/// getReactionTime reads this range for every kind other than 0.
	/// </summary>
	public FENVERIXVector2 m_fAINetReactionTime = new FENVERIXVector2();
	public FENVERIXVector2 m_vAIJumpBlockReaction = new FENVERIXVector2();
	public FENVERIXVector2 m_vAIBlockDistanceToNet = new FENVERIXVector2();
	public FENVERIXVector3 m_vAIServeHardSoftDropProbabilities = new FENVERIXVector3();

	public FENVERIXFloat m_fAIPositionErrorProbability = new FENVERIXFloat();
	public FENVERIXFloat m_fAIPositionWrongRadius = new FENVERIXFloat();
	public FENVERIXFloat m_fAIPositionRightRadius = new FENVERIXFloat();
	public FENVERIXFloat m_fAIShotAlt = new FENVERIXFloat();
	public FENVERIXFloat m_fSmartTargetProbability = new FENVERIXFloat();
	public FENVERIXFloat m_fAINearNetSmartHitProbability = new FENVERIXFloat();
	public FENVERIXFloat m_fAIEarlyHitAt1 = new FENVERIXFloat();
	public FENVERIXFloat m_fAIEarlyHitAt2 = new FENVERIXFloat();
	public FENVERIXFloat m_fAITryJumpHitAt1 = new FENVERIXFloat();
	public FENVERIXFloat m_fAITryJumpHitAt2 = new FENVERIXFloat();
	public FENVERIXFloat m_fAITryJumpHitAt3 = new FENVERIXFloat();
	public FENVERIXFloat m_fAITryJumpPassAt1 = new FENVERIXFloat();
	public FENVERIXFloat m_fAITryJumpPassAt2 = new FENVERIXFloat();
	public FENVERIXFloat m_fAITryJumpAltAt1 = new FENVERIXFloat();
	public FENVERIXFloat m_fAITryJumpAltAt2 = new FENVERIXFloat();
	public FENVERIXFloat m_fAITryJumpAltAt3 = new FENVERIXFloat();
	public FENVERIXFloat m_fSuperSmashProbability = new FENVERIXFloat();
	public FENVERIXFloat m_fSpecialShotProbability = new FENVERIXFloat();
	public FENVERIXFloat m_fAIBlockDefendingProbability = new FENVERIXFloat();
	public FENVERIXFloat m_fBlockPositioningMinToStop = new FENVERIXFloat();
	public FENVERIXFloat m_fBlockPositioningMaxToStart = new FENVERIXFloat();
}
