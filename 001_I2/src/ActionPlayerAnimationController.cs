/*
 * Crossfades a legacy Animation using blend times from transition entries and chains automatic
 * follow-up clips. play picks the blend time and arms a timer for any automatic follow-up. update
 * counts that timer down and then calls play with the follow-up clip.
 */
using System.Collections.Generic;
using System;
using TMPro;
using UnityEngine;


[Serializable]
public  class AnimationControllerEntry
{
	public eAnimationTransition m_iType;
	public string m_sFrom;
	public string m_sTo;
	public float m_fBlendTime;
}

public class ActionPlayerAnimationController : ActionPlayerBase
{
	public string m_sInitialAnimation = null;
	string m_sCurrentState = null;
	string m_sAutomaticAnimation = null;
	float m_fAutomaticTimer = 0;

	public List<AnimationControllerEntry> m_aoAnimationEntries;
	public Animation m_oAnimation;
	public float m_fDefaultBlend = 0.3f;

	override protected void Awake()
	{
		base.Awake();
		m_sCurrentState = m_sInitialAnimation;
	}



	public override void play(string _sName)
	{
		float fBlendTime =m_fDefaultBlend ;
		m_sAutomaticAnimation = null;

		for (int i = 0; i < m_aoAnimationEntries.Count; i++)
		{
			// A Normal entry sets the blend time when its source is empty or equals the current
			// state and its target is the requested clip; if several entries match, the last one
			// in the list wins.
			if (UnityUtils.isNullOrEmpty(m_aoAnimationEntries[i].m_sFrom) || m_aoAnimationEntries[i].m_sFrom == m_sCurrentState)
			{
				if (_sName == m_aoAnimationEntries[i].m_sTo && m_aoAnimationEntries[i].m_iType == eAnimationTransition.Normal)
					fBlendTime = m_aoAnimationEntries[i].m_fBlendTime;
			}

			if (UnityUtils.isNullOrEmpty(m_aoAnimationEntries[i].m_sFrom) || m_aoAnimationEntries[i].m_sFrom == _sName)
			{
					if( m_aoAnimationEntries[i].m_iType ==eAnimationTransition.Automatic)
					{
					// The follow-up starts blending before the clip ends: a 2 s clip with a 0.5 s
					// blend arms a 1.5 s timer.
					m_fAutomaticTimer = m_oAnimation.GetClip(_sName).length- m_aoAnimationEntries[i].m_fBlendTime;
					m_sAutomaticAnimation = m_aoAnimationEntries[i].m_sTo;
				}
			}
		}

		//bloqueo de blends excesivos, se ha producido bug en exploding
		float fLenght = m_oAnimation.GetClip(_sName).length;
		// The blend time is capped below the clip length. A 0.3 s blend on a 0.25 s clip becomes
		// 0.15 s, and clips shorter than 0.1 s get 0.
		if (fBlendTime > fLenght)
		{
			fBlendTime = fLenght-0.1f;
			if(fBlendTime<0)
				fBlendTime=0;
		}




		m_oAnimation.CrossFade(_sName, fBlendTime);
		m_sCurrentState = _sName;
	}


	public override void update()
	{
	
		if (!UnityUtils.isNullOrEmpty(m_sAutomaticAnimation))
		{
			m_fAutomaticTimer -= Time.deltaTime;
			if (m_fAutomaticTimer < 0)
			{
				// The pending name is copied and cleared before play runs, because play may arm a
				// new follow-up for the next clip.
				string sAutomaticAnimation = m_sAutomaticAnimation;
				m_sAutomaticAnimation = null;
				play(sAutomaticAnimation);
			}
		}
	}
}
