/*
 * Groups the player portraits of one team, forwards player data and loss state to each portrait,
 * and copies another team's portraits index by index.
 */
using UnityEngine;

public class TeamPortrait : MonoBehaviour {

    public PlayerPortrait[] m_players;

    public void SetPlayer(int index, string avatarName, int number, bool isHuman, Material material) {
        m_players[index].SetPlayerData(avatarName, number, isHuman, material);
    }

    public void SetVisible(bool value) {
        this.gameObject.SetActive(value);
    }

    public void Lost() {
        for (int i = 0; i < m_players.Length; i++) {
            m_players[i].Lost();
        }
    }

    public PlayerPortrait GetPlayer(int index) {
        return m_players[index];
    }

    /// <summary>
    /// Shows this team first, then copies portrait i from the other team, so that team needs at
    /// least as many portraits.
    /// </summary>
    public void SetTeam(TeamPortrait team) {
        SetVisible(true);
        for (int i = 0; i < m_players.Length; i++) {
            m_players[i].SetPlayerData(team.GetPlayer(i));
        }
    }
}
