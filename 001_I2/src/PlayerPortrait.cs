using UnityEngine;
using TMPro;

// One player of a TeamPortrait: picture, name and number ("P<n>" for a human, "CPU" otherwise), and a mark once out.
public class PlayerPortrait : MonoBehaviour {

    public Renderer m_picture;
    public TextMeshProUGUI m_nameText;
    public TextMeshProUGUI m_numberText;
    public GameObject m_lostMark;

    string m_avatarName;
    int m_number;
    bool m_isHuman;
    Material m_material;

    public void SetPlayerData(string avatarName, int number, bool isHuman, Material material) {
        m_avatarName = avatarName;
        m_number = number;
        m_isHuman = isHuman;
        m_material = material;

        m_picture.sharedMaterial = material;
        m_nameText.text = avatarName;
        m_numberText.text = isHuman ? "P" + number : "CPU";
        m_lostMark.SetActive(false);
    }

    public void SetPlayerData(PlayerPortrait other) {
        SetPlayerData(other.m_avatarName, other.m_number, other.m_isHuman, other.m_material);
    }

    public void Lost() {
        m_lostMark.SetActive(true);
    }
}
