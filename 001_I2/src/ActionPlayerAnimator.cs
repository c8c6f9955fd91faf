/*
 * Plays the named state on every listed Animator.
 */
using TMPro;
using UnityEngine;



public class ActionPlayerAnimator:ActionPlayerBase
{
	public Animator[] m_ao;

	public override void play(string _s)
	{
		for (int i = 0; i < m_ao.Length; i++)
		{
			m_ao[i].Play(_s);
		}
	}
}
