/*
 * Tuning values for one AI difficulty tier, all set in the inspector: reaction time ranges, the
 * chance and radii of positioning error, and probabilities for alt shots, smart targets, jumps,
 * super smashes, special shots, blocking and the three serve kinds.
 */
using UnityEngine;
		
public class AITier : MonoBehaviour {
	////////////////
	// PARAMETERS //
	////////////////
	public Vector2 m_vReactionTimeRange;
	public Vector2 m_vReactionNetTimeRange;
	public float m_fPositionErrorProbability;
	public float m_fPositionWrongRadius;
	public float m_fPositionRightRadius;
	public float m_fAltShotProbability;
	public float m_fSmartTargetProbability;
	public float m_fNearNetSmartHitProbability;
	public Vector2 m_vEarlyHit12;
	public Vector3 m_vTryJumpHit123;
	public Vector2 m_vTryJumpPass12;
	public Vector3 m_vTryJumpAlt123;
	public float m_fSuperSmashProbability;
	public float m_fSpecialShotProbability;
	public float m_fBlockDefendingProbability;
	public float m_fBlockPositionMinToStop;
	public float m_fBlockPositionMaxToStart;
	public Vector2 m_vJumpBlockReaction;
	public Vector2 m_vBlockDistanceToNet;
	public Vector3 m_vServeHardSoftDropProbabilities;
}
