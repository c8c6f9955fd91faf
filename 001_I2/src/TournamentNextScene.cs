/*
 * Goes on from a tournament match: the win scene once the final's result is in, the stage of the next match otherwise.
 */
public class TournamentNextScene : TimedEvent
{
	public override void play()
	{
		base.play();
		GameCommon oCommon = SceneSingleton<GameCommon>.Instance;
		LoadingManager.Instance.LoadLevel(oCommon.GetTournamentResults().Count == oCommon.m_tournamentTeamCount - 1 ? "win" : oCommon.m_sSceneToLoad);
	}
}
