/*
 * Timed events driven by the shared ball in GameBox.m_oBall. The particle and sound events choose
 * by index: the first ascending speed threshold that the ball's current speed is below selects the
 * prefab or clip name at the same index. The third event switches the ball's special-shot effect
 * on or off.
 */
using UnityEngine;

[System.Serializable]
public class PlayParticlesBall : TimedEvent
{
	public float[] m_afSpeedThresholds; // From slower to faster
	public GameObject[] m_aoParticles;
	public bool m_bParentToBall;
	public bool m_bAllignWithOwner;

	public override void play()
	{
		base.play();

		var fBallSpeed = GameBox.m_oBall.m_vVelocity.magnitude;
		Transform oBall = GameBox.m_oBall.transform;
		Vector3 vPosition = oBall.position;
		GameObject oParticle = null;
		// With no thresholds, the first prefab is used whatever the speed.
		if (m_afSpeedThresholds.isNullOrEmpty())
		{
			oParticle = m_aoParticles[0].clone();
		}
		else
		{
			// If the speed is at or above every threshold, nothing is chosen and the method
			// returns below. Example: with thresholds {5, 15}, a speed of 10 picks
			// m_aoParticles[1].
			for (int threshold = 0; threshold < m_afSpeedThresholds.Length; threshold++)
			{
				if (fBallSpeed < m_afSpeedThresholds[threshold])
				{
					// A null entry makes that speed band spawn nothing.
					if (m_aoParticles[threshold] == null)
					{
						return;
					}

					oParticle = m_aoParticles[threshold].clone();
					break;
				}
			}
		}
		

		if (oParticle == null)
		{
			return;
		}

		if (m_bParentToBall)
		{
			oParticle.transform.parent = oBall;
		}

		// Position is set after parenting, so the clone starts at the ball's world position either
		// way.
		oParticle.transform.position = vPosition;

		if (m_bAllignWithOwner)
		{
			oParticle.transform.rotation = oBall.rotation;
		}

		var oTimer = oParticle.GetComponent<ParticlesTimer>();
		if (oTimer != null)
		{
			oTimer.enabled = true;
			oTimer.initialize();
		}
	}
}

[System.Serializable]
public class PlaySoundBall : TimedEvent
{
	public float[] m_afSpeedThresholds; // From slower to faster
	[HideInInspector]
	public AudioSource m_oSource;
	public string[] m_asNames; // From slower to faster
	public float m_fVolume = 1f;
	public bool m_bLoops;
	public bool m_b3D;

	public Transform m_o3dAttach;

	public override void play()
	{
		base.play();

		var fBallSpeed = GameBox.m_oBall.m_vVelocity.magnitude;
		// Same band lookup as the particle event. At or above the last threshold, no sound plays.
		for (int threshold = 0; threshold < m_afSpeedThresholds.Length; threshold++)
		{
			if (fBallSpeed < m_afSpeedThresholds[threshold])
			{
				// An empty name still ends the search, so that band stays silent.
				if (!m_asNames[threshold].isNullOrEmpty())
				{
					m_oSource = AudioManager.Instance.
										play(
											m_asNames[threshold],
											m_fVolume,
											m_bLoops,
											"sound",
											m_b3D);
					// A 3D source either follows m_o3dAttach at its origin or is placed once at
					// the owner's position.
					if (m_b3D)
					{
						if (m_o3dAttach != null)
						{
							m_oSource.transform.parent = m_o3dAttach;
							m_oSource.transform.localPosition = Vector3.zero;
						}
						else
						{
							m_oSource.transform.position = m_oOwner.transform.position;
						}
					}
				}

				break;
			}
		}
	}
}

[System.Serializable]
public class SetSpecialShotEffect : TimedEvent
{
	public bool m_bValue = true;

	public override void play()
	{
		base.play();
		if (m_bValue)
		{
			GameBox.m_oBall.m_oSpecialShotEffect.gameObject.SetActive(true);
			GameBox.m_oBall.m_oSpecialShotEffect.Play();
		}
		else
		{
			GameBox.m_oBall.m_oSpecialShotEffect.gameObject.SetActive(false);
			GameBox.m_oBall.m_oSpecialShotEffect.Stop();
		}
	}
}
