/*
 * The ball: a state machine ("idle" in a hand, "move" in the air, ...) that updates itself. It
 * notes how far it moved each frame, spins its visual from a hit until stopRotation, and burns
 * after a super smash until the next hit.
 */
using UnityEngine;

public class BallEntity : GameEntity
{
	public float m_fRadius = 0.3f;
	public Transform m_oVisual;
	public ParticleSystem m_oSpecialShotEffect;
	public GameObject m_oFireEffect;						//!< Shown while the ball burns
	public float m_fSpinSpeed = 540f;						//!< Degrees per second after a hit

	[HideInInspector]
	public eActiveZone m_iPredictedZone;					//!< Side where the last shot lands
	[HideInInspector]
	public bool m_bGrounded;
	[HideInInspector]
	public bool m_bFireEnabled;								//!< Set by a super smash before its hit

	bool m_bPerfect;
	float m_fSpin;
	Vector3 m_vSpinAxis;

	public override void initialize()
	{
		base.initialize();
		stopRotation();
	}

	public override void update()
	{
		Vector3 vBefore = transform.position;
		base.update();
		m_vLastIncrement = transform.position - vBefore;
		if (transform.position.y <= m_fRadius)
		{
			m_bGrounded = true;
		}
		if (m_fSpin != 0f && m_oVisual != null)
		{
			m_oVisual.rotation = Quaternion.AngleAxis(m_fSpin * Time.deltaTime, m_vSpinAxis) * m_oVisual.rotation;
		}
	}

	/// <summary>The ball was just hit (_bCrossesNet: towards the other side) or bounced off the net.</summary>
	public void hit(bool _bCrossesNet, bool _bFromNet)
	{
		m_bGrounded = false;
		m_vSpinAxis = Vector3.Cross(Vector3.up, m_vVelocity).normalized;
		m_fSpin = m_vSpinAxis == Vector3.zero ? 0f : m_fSpinSpeed;
		if (!_bFromNet)
		{
			if (m_oFireEffect != null)
			{
				m_oFireEffect.SetActive(m_bFireEnabled);
			}
			m_bFireEnabled = false;
		}
	}

	public void stopRotation()
	{
		m_fSpin = 0f;
	}

	public void setPerfectState(bool _bPerfect)
	{
		m_bPerfect = _bPerfect;
	}

	public bool hasPerfectState()
	{
		return m_bPerfect;
	}
}
