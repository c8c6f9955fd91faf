/*
 * Plays the particles of a spawned effect and destroys it after m_fTime seconds.
 */
using UnityEngine;

public class ParticlesTimer : MonoBehaviour
{
	public float m_fTime = 2f;
	float m_fTimer;

	public void initialize()
	{
		m_fTimer = m_fTime;
		foreach (ParticleSystem oParticles in GetComponentsInChildren<ParticleSystem>())
		{
			oParticles.Play();
		}
	}

	void Update()
	{
		m_fTimer -= Time.deltaTime;
		if (m_fTimer <= 0f)
		{
			enabled = false;
			Destroy(gameObject);
		}
	}
}
