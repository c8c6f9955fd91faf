using UnityEngine;

// The four 3D avatars of the quick match menus (one per player): what each player picks is shown here
// and handed to GameCommon, which the match scene reads.
public class MenuVisuals : SceneSingleton<MenuVisuals>
{
    public Avatar[] m_avatars;

    // Placements, one transform per player for the character selection and the team center,
    // one per seat (team * 2 + slot) for the teams and the versus screen.
    public Transform[] m_characterSelectionPos;
    public Transform[] m_teamCenterPos;
    public Transform[] m_teamPos;
    public Transform[] m_versusPos;

    // Shown under the avatars of the players that have not joined.
    public GameObject[] m_cpuMarkers;

    public void SetAvatarsVisible(bool value)
    {
        for (int i = 0; i < m_avatars.Length; ++i)
        {
            m_avatars[i].gameObject.SetActive(value);
        }
    }

    public void MoveAvatarsToCharacterSelection()
    {
        for (int i = 0; i < m_avatars.Length; ++i)
        {
            m_avatars[i].transform.SetValues(m_characterSelectionPos[i]);
        }
    }

    public void SetAvatar(int player, string name, AvatarData data, bool anim)
    {
        m_avatars[player].SetAvatarData(data, anim);
        SceneSingleton<GameCommon>.Instance.SetAvatar(player, name, data);
    }

    public void RandomizeAvatar(int player)
    {
        Avatar avatar = m_avatars[player];
        SceneSingleton<AvatarRandomizer>.Instance.RandomizeAvatar(avatar, true, true);
        SceneSingleton<GameCommon>.Instance.SetAvatar(player, SceneSingleton<NameGenerator>.Instance.GetName(avatar.IsMale()), avatar.GetAvatarData());
    }

    public void SetAI(int player)
    {
        m_cpuMarkers[player].SetActive(true);
    }

    public void SetHuman(int player)
    {
        m_cpuMarkers[player].SetActive(false);
    }

    public void PlayAnimationOnAvatar(int player, string anim)
    {
        m_avatars[player].GetComponentInChildren<Animator>().Play(anim);
    }

    public void MoveAvatarToTeam(int player, int team, int slot)
    {
        m_avatars[player].transform.SetValues(m_teamPos[team * 2 + slot]);
    }

    public void MoveAvatarToTeamCenter(int player)
    {
        m_avatars[player].transform.SetValues(m_teamCenterPos[player]);
    }

    public void MoveAvatarToVersus(int player, int team, int pos)
    {
        m_avatars[player].transform.SetValues(m_versusPos[team * 2 + pos]);
    }
}
