/// <summary>
/// Sets each AI player's behaviour stats from a difficulty value by blending two neighbouring
/// entries of the m_aoDifficultyTiers table. Every public entry point ends in applyAIDifficulty:
/// applyTiers sends the game's current AI difficulty to every player in the match, and
/// ApplyPartnerDifficulty first remaps that difficulty through m_oPlayerPartnersDifficulty for a
/// single player. Calling applyTiers after ApplyPartnerDifficulty applies the raw difficulty to
/// that player as well, so partners need their remapped call after any call that covers every
/// player.
/// </summary>
public class AITierManager : SceneSingleton<AITierManager>
{
	public void applyTiers ()
	{
		applyDifficultyToAll (SceneSingleton<GameCommon>.Instance.GetAIDifficulty ());
	}
	public UnityEngine.AnimationCurve m_oPlayerPartnersDifficulty;
	/// <summary>
	/// Maps the real difficulty to the level used for the player's team AIs by sampling the
	/// inspector curve; the result goes straight into applyAIDifficulty, so it should stay in the
	/// range that method expects.
	/// </summary>
	public float getPlayerTeamAIsLevel (float _fRealDifficulty)
	{
		return m_oPlayerPartnersDifficulty.Evaluate (_fRealDifficulty);
	}

	public void ApplyPartnerDifficulty (PlayerEntity playerEnity, float difficulty)
	{
		applyAIDifficulty (playerEnity, getPlayerTeamAIsLevel (difficulty));
	}

	/// <summary>
	/// Uses the game's current AI difficulty as the input to the curve remap.
	/// </summary>
	public void ApplyPartnerDifficulty (PlayerEntity playerEnity)
	{
		ApplyPartnerDifficulty(playerEnity, SceneSingleton<GameCommon>.Instance.GetAIDifficulty());
	}

	/// <summary>
	/// Applies the same unmapped difficulty to every entry in the match's player list.
	/// </summary>
	public void applyDifficultyToAll (float _fDifficulty)
	{
		for (int i = 0; i < StateMachineSingleton<MatchManager>.Instance.m_aoAllPlayers.Count; i++)
		{
			applyAIDifficulty (StateMachineSingleton<MatchManager>.Instance.m_aoAllPlayers [i], _fDifficulty);
		}
	}

	/// <summary>
	/// Read at indices from 0 up to 10, so the table needs at least eleven tiers.
	/// </summary>
	public AITier[] m_aoDifficultyTiers;

	/// <summary>
	/// Expects a difficulty of 0 or more, where each span of ten points lies between two tiers.
	/// </summary>
	public void applyAIDifficulty (PlayerEntity _oAI, float _fDifficulty)
	{
		// The tier below the value: 37 gives index 3, and any value of 90 or more is held at 9 by
		// the next line.
		int _iLevelIndex = UnityEngine.Mathf.FloorToInt (_fDifficulty / 10);
		if (_iLevelIndex > 9) _iLevelIndex = 9;
		// The weight of the upper tier: 37 gives 7 * 0.1 = 0.7, so tier 4 counts 70% and tier 3
		// counts 30%. At 100 or more the weight is 1, so only tier 10 is used, because the modulo
		// would give 0.
		float _fDifference = _fDifficulty >= 100f ? 1f : (_fDifficulty % 10f) * 0.1f;
		float _iInverseDifference = 1 - _fDifference;

		AITier _oEntryTier = m_aoDifficultyTiers [_iLevelIndex];
		AITier _oExitTier = m_aoDifficultyTiers [_iLevelIndex + 1];

		// Each stat gets the same linear blend, entry * (1 - weight) + exit * weight. Because the
		// two weights add up to 1, a value that equals a tier's own number reproduces that tier
		// exactly.
		_oAI.m_oStats.m_fAIReactionTime.setValue (_oEntryTier.m_vReactionTimeRange * _iInverseDifference + _oExitTier.m_vReactionTimeRange * _fDifference);
		_oAI.m_oStats.m_fAINetReactionTime.setValue (_oEntryTier.m_vReactionNetTimeRange * _iInverseDifference + _oExitTier.m_vReactionNetTimeRange * _fDifference);
		_oAI.m_oStats.m_fAIPositionErrorProbability.setValue (_oEntryTier.m_fPositionErrorProbability * _iInverseDifference + _oExitTier.m_fPositionErrorProbability * _fDifference);
		_oAI.m_oStats.m_fAIPositionWrongRadius.setValue (_oEntryTier.m_fPositionWrongRadius * _iInverseDifference + _oExitTier.m_fPositionWrongRadius * _fDifference);
		_oAI.m_oStats.m_fAIPositionRightRadius.setValue (_oEntryTier.m_fPositionRightRadius * _iInverseDifference + _oExitTier.m_fPositionRightRadius * _fDifference);
		_oAI.m_oStats.m_fAIShotAlt.setValue (_oEntryTier.m_fAltShotProbability * _iInverseDifference + _oExitTier.m_fAltShotProbability * _fDifference);
		_oAI.m_oStats.m_fSmartTargetProbability.setValue (_oEntryTier.m_fSmartTargetProbability * _iInverseDifference + _oExitTier.m_fSmartTargetProbability * _fDifference);
		_oAI.m_oStats.m_fAINearNetSmartHitProbability.setValue (_oEntryTier.m_fNearNetSmartHitProbability * _iInverseDifference + _oExitTier.m_fNearNetSmartHitProbability * _fDifference);

		// Vector tier fields are split here, and each component goes to its own stat.
		_oAI.m_oStats.m_fAIEarlyHitAt1.setValue				(_oEntryTier.m_vEarlyHit12.x * _iInverseDifference			+ _oExitTier.m_vEarlyHit12.x * _fDifference);
		_oAI.m_oStats.m_fAIEarlyHitAt2.setValue				(_oEntryTier.m_vEarlyHit12.y * _iInverseDifference			+ _oExitTier.m_vEarlyHit12.y * _fDifference);

		_oAI.m_oStats.m_fAITryJumpHitAt1.setValue			(_oEntryTier.m_vTryJumpHit123.x * _iInverseDifference		+ _oExitTier.m_vTryJumpHit123.x * _fDifference);
		_oAI.m_oStats.m_fAITryJumpHitAt2.setValue			(_oEntryTier.m_vTryJumpHit123.y * _iInverseDifference		+ _oExitTier.m_vTryJumpHit123.y * _fDifference);
		_oAI.m_oStats.m_fAITryJumpHitAt3.setValue			(_oEntryTier.m_vTryJumpHit123.z * _iInverseDifference		+ _oExitTier.m_vTryJumpHit123.z * _fDifference);

		_oAI.m_oStats.m_fAITryJumpPassAt1.setValue			(_oEntryTier.m_vTryJumpPass12.x  * _iInverseDifference		+ _oExitTier.m_vTryJumpPass12.x * _fDifference);
		_oAI.m_oStats.m_fAITryJumpPassAt2.setValue			(_oEntryTier.m_vTryJumpPass12.y  * _iInverseDifference		+ _oExitTier.m_vTryJumpPass12.y * _fDifference);

		_oAI.m_oStats.m_fAITryJumpAltAt1.setValue			(_oEntryTier.m_vTryJumpAlt123.x * _iInverseDifference		+ _oExitTier.m_vTryJumpAlt123.x * _fDifference);
		_oAI.m_oStats.m_fAITryJumpAltAt2.setValue			(_oEntryTier.m_vTryJumpAlt123.y * _iInverseDifference		+ _oExitTier.m_vTryJumpAlt123.y * _fDifference);
		_oAI.m_oStats.m_fAITryJumpAltAt3.setValue			(_oEntryTier.m_vTryJumpAlt123.z * _iInverseDifference		+ _oExitTier.m_vTryJumpAlt123.z * _fDifference);

		_oAI.m_oStats.m_fSuperSmashProbability.setValue		(_oEntryTier.m_fSuperSmashProbability * _iInverseDifference	+ _oExitTier.m_fSuperSmashProbability * _fDifference);
		_oAI.m_oStats.m_fSpecialShotProbability.setValue	(_oEntryTier.m_fSpecialShotProbability * _iInverseDifference  + _oExitTier.m_fSpecialShotProbability * _fDifference);
		_oAI.m_oStats.m_fAIBlockDefendingProbability.setValue (_oEntryTier.m_fBlockDefendingProbability * _iInverseDifference   + _oExitTier.m_fBlockDefendingProbability * _fDifference);
		_oAI.m_oStats.m_fBlockPositioningMinToStop.setValue	(_oEntryTier.m_fBlockPositionMinToStop * _iInverseDifference    + _oExitTier.m_fBlockPositionMinToStop * _fDifference);
		_oAI.m_oStats.m_fBlockPositioningMaxToStart.setValue (_oEntryTier.m_fBlockPositionMaxToStart * _iInverseDifference    + _oExitTier.m_fBlockPositionMaxToStart * _fDifference);
		// These three vector fields are blended whole, component by component, rather than being
		// split.
		_oAI.m_oStats.m_vAIJumpBlockReaction.setValue (_oEntryTier.m_vJumpBlockReaction * _iInverseDifference     + _oExitTier.m_vJumpBlockReaction* _fDifference);
		_oAI.m_oStats.m_vAIBlockDistanceToNet.setValue (_oEntryTier.m_vBlockDistanceToNet * _iInverseDifference     + _oExitTier.m_vBlockDistanceToNet * _fDifference);
		_oAI.m_oStats.m_vAIServeHardSoftDropProbabilities.setValue (_oEntryTier.m_vServeHardSoftDropProbabilities * _iInverseDifference     + _oExitTier.m_vServeHardSoftDropProbabilities * _fDifference);
	}
}
