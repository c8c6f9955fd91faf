using UnityEngine;

/// <summary>
/// Fuse of the bomb ball: in its last seconds the bomb is about to explode
/// </summary>
[System.Serializable]
public class BombBallUpdate
{
	public Vector2 m_vFuseTime = new Vector2(8f, 15f);		//!< Seconds of play before the bomb would explode
	public float m_fAboutToExplodeTime = 3f;
	[HideInInspector]
	public bool m_bAboutToExplode;
	float m_fFuse;

	public void reset()
	{
		m_fFuse = UnityUtils.range(m_vFuseTime);
		m_bAboutToExplode = false;
	}

	/// <summary>Burns the fuse.</summary>
	public void update(float _fTime)
	{
		m_fFuse -= _fTime;
		m_bAboutToExplode = m_fFuse <= m_fAboutToExplodeTime;
	}
}
