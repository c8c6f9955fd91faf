/*
 * Drives the scoreboard: per-set scores for two teams, set totals, player names, and quick-match
 * win counts and streaks. SetSetScore writes the score texts; once a set has ended, it also
 * colours the winner and stores the result in a 5-by-2 array exposed by GetScores. ResetValues,
 * called from Awake, restores dashes and default colours and zeroes the totals and stored scores.
 * SetSetsVisible shows only the first count set columns, each starting at "0".
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class ScoreReport : SceneSingleton<ScoreReport>
{
	public GameObject scoreScreen;
	public TextMeshProUGUI[] players;
	public GameObject[] sets;
	public TextMeshProUGUI[] scoresTeam1;
	public TextMeshProUGUI[] scoresTeam2;
	public TextMeshProUGUI[] totals;

	public GameObject m_matchesAndStreaks;
	public TextMeshProUGUI[] m_matches;
	public TextMeshProUGUI[] m_streaks;

	public Color m_colorWin = Color.green;
	public Color m_colorLose = Color.black;
	public Color m_colorDefault = Color.black;

	/// <summary>
	/// Rows are set indices 0 to 4 and columns are team 1 and team 2, so a setIndex above 4 throws
	/// when a set ends.
	/// </summary>
	int[,] m_scores = new int[5, 2];

	public int[] m_quickMatchMatches = new int[2];
	public int[] m_quickMatchStreaks = new int[2];

	public override void Awake()
	{
		base.Awake();

		ResetValues();
	}

	public void SetScreenVisible(bool value)
	{
		scoreScreen.SetActive(value);
	}

	public void SetPlayerName(int playerIndex, string name)
	{
		players[playerIndex].text = name;
	}

	public void UpdatePlayerName(int playerIndex)
	{
		// Cuts the text at " CPU", so "P2 CPU" becomes "P2"; names without that suffix are left
		// unchanged.
		int indexOfCPU = players[playerIndex].text.IndexOf(" CPU");
		if( indexOfCPU != -1)
		{
			players[playerIndex].text = players[playerIndex].text.Substring(0, indexOfCPU);
		}
	}

	public void SetSetsVisible(int count)
	{
		// scoresTeam1 and scoresTeam2 must be at least as long as sets.
		for (int i = 0; i < sets.Length; i++)
		{
			sets[i].gameObject.SetActive(i < count);
			scoresTeam1[i].gameObject.SetActive(i < count);
			scoresTeam2[i].gameObject.SetActive(i < count);
			scoresTeam1[i].text = "0";
			scoresTeam2[i].text = "0";
		}
	}

	public void SetSetScore(int setIndex, int scoreTeam1, int scoreTeam2, bool setEnded = false)
	{
		this.scoresTeam1[setIndex].text = scoreTeam1.ToString();
		this.scoresTeam2[setIndex].text = scoreTeam2.ToString();
		if(setEnded)
		{
			// On a tie neither score is greater, so both get the lose colour.
			this.scoresTeam1[setIndex].color = scoreTeam1 > scoreTeam2 ? m_colorWin : m_colorLose;
			this.scoresTeam2[setIndex].color = scoreTeam2 > scoreTeam1 ? m_colorWin : m_colorLose;

			m_scores[setIndex, 0] = scoreTeam1;
			m_scores[setIndex, 1] = scoreTeam2;
		}
	}

	public void SetTotals(int setsTeam1, int setsTeam2)
	{
		totals[0].text = setsTeam1.ToString();
		totals[1].text = setsTeam2.ToString();
	}

	/// <summary>
	/// Quick-match match and streak counters are not reset here.
	/// </summary>
	public void ResetValues()
	{
		for (int i = 0; i < sets.Length; i++)
		{
			scoresTeam1[i].text = "-";
			scoresTeam2[i].text = "-";
			scoresTeam1[i].color = m_colorDefault;
			scoresTeam2[i].color = m_colorDefault;
		}
		SetTotals(0, 0);
		System.Array.Clear(m_scores, 0, m_scores.Length);
	}

	/// <summary>
	/// Returns the same array instance, so later SetSetScore or ResetValues calls change what
	/// callers see.
	/// </summary>
	public int[,] GetScores()
	{
		return m_scores;
	}

	public void ShowMatchesAndStreaks(bool visible)
	{
		m_matchesAndStreaks.SetActive(visible);
		UpdateMatchesAndStreakTexts();
	}

	public void UpdateMatchesAndStreak(bool leftWon)
	{
		//Matches
		m_quickMatchMatches[leftWon ? 0 : 1] += 1;
		//Streaks
		m_quickMatchStreaks[leftWon ? 0 : 1] += 1;
		// The loser's streak drops to zero: with left 2 and right 0, a right win gives left 0 and
		// right 1.
		m_quickMatchStreaks[leftWon ? 1 : 0] = 0;

		UpdateMatchesAndStreakTexts();

		//Hooked achievement (n match quick played)
		StateMachineSingleton<AchievementsManager>.Instance.CheckAchievements(AchievementType.HOOKED);
	}

	private void UpdateMatchesAndStreakTexts()
	{
		m_matches[0].text = m_quickMatchMatches[0].ToString();
		m_matches[1].text = m_quickMatchMatches[1].ToString();
		m_streaks[0].text = "(" + m_quickMatchStreaks[0] + ")";
		m_streaks[1].text = "(" + m_quickMatchStreaks[1] + ")";
	}

	public int GetMatchesPlayed()
	{
		return m_quickMatchMatches[0]+ m_quickMatchMatches[1];
	}
}
