using UnityEngine;

/// <summary>
/// Data of the court scene: its song
/// </summary>
public class StageData : MonoBehaviour
{
	public AudioClip m_oSong;
}
