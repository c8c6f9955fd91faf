/*
 * The crowd of the stage: addCrowd seats crowd avatars (from AvatarManager) on a share of the
 * stage's seats that grows with the crowd quantity (none to full), finishPoint makes them cheer and
 * resetPoint calms them for the next point.
 */
using System.Collections.Generic;
using UnityEngine;

public class CrowdManager : SceneSingleton<CrowdManager>
{
	public Transform[] m_aoSeats;				//!< Where crowd members can stand
	public string m_sCheerTrigger = "cheer";	//!< Animator trigger played when a point ends
	public string m_sIdleTrigger = "idle";		//!< Animator trigger played when the next point starts

	[HideInInspector]
	public List<GameObject> m_aoPeople = new List<GameObject>();

	public void addCrowd(eCrowdQuantity _iQuantity)
	{
		int iCount = m_aoSeats.Length * (int)_iQuantity / (int)eCrowdQuantity.Full;

		// Random seats: the first iCount entries of a partly shuffled copy
		Transform[] aoSeats = (Transform[])m_aoSeats.Clone();
		for (int i = 0; i < iCount; ++i)
		{
			int iOther = RandomUtils.getInt("crowd", i, aoSeats.Length);
			Transform oSeat = aoSeats[iOther];
			aoSeats[iOther] = aoSeats[i];
			aoSeats[i] = oSeat;

			GameObject oPerson = SceneSingleton<AvatarManager>.Instance.GetCrowdAvatar();
			oPerson.transform.SetParent(oSeat, false);
			oPerson.transform.localPosition = Vector3.zero;
			oPerson.transform.localRotation = Quaternion.identity;
			m_aoPeople.Add(oPerson);
		}
	}

	public void finishPoint()
	{
		setTrigger(m_sCheerTrigger);
	}

	public void resetPoint()
	{
		setTrigger(m_sIdleTrigger);
	}

	void setTrigger(string _sTrigger)
	{
		foreach (GameObject oPerson in m_aoPeople)
		{
			Animator oAnimator = oPerson.GetComponentInChildren<Animator>();
			if (oAnimator != null)
			{
				oAnimator.SetTrigger(_sTrigger);
			}
		}
	}
}
