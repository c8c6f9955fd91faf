/*
 * On Awake, sizes and places the net's box and top cylinder colliders from radius, height and
 * depth. It then reads court line positions from child transforms named by number, storing them as
 * x/z points in one combined array and split by the sign of x.
 */
using UnityEngine;

public class NetData : MonoBehaviour
{
	public Transform m_oBoxCollider;
	public Transform m_oTopCylinderCollider;

	public Vector2[] m_avRightLines; // X positive - from closest to the net to farthest
	public Vector2[] m_avLeftLines; // X negative - from closest to the net to farthest

	private Vector2[] m_avAllLines;

	public float m_fRadius = 0.2f;
	public float m_fHeight = 2.2f;
	public float m_fDepth = 10f;

	public int m_iLines = 16;


	void Awake()
	{
		Vector3 vScale = m_oBoxCollider.localScale;
		vScale.x = m_fRadius;
		vScale.y = m_fHeight;
		vScale.z = m_fDepth;
		m_oBoxCollider.localScale = vScale;

		Vector3 vBoxPosition = m_oBoxCollider.position;
		vBoxPosition.y = m_fHeight * 0.5f;
		m_oBoxCollider.position = vBoxPosition;

		Vector3 vTopScale = m_oTopCylinderCollider.localScale;
		vTopScale.x = m_fRadius;
		vTopScale.z = m_fRadius;
		m_oTopCylinderCollider.localScale = vTopScale;

		Vector3 vTopPosition = m_oTopCylinderCollider.position;
		vTopPosition.y = m_fHeight;
		m_oTopCylinderCollider.position = vTopPosition;

		readCourtLines();
	}

	void readCourtLines()
	{
		m_avAllLines = new Vector2[m_iLines];
		m_avRightLines = new Vector2[m_iLines / 2];
		m_avLeftLines = new Vector2[m_iLines / 2];
		int indexRight = 0;
		int indexLeft = 0;

		for (int iLine = 0; iLine < m_iLines; iLine++)
		{
			// Children are looked up by the names "1" to m_iLines. Each side's array holds
			// m_iLines / 2 entries, for example 8 for 16 lines.
			Transform oLine = UnityUtils.getChild(transform, (iLine + 1).ToString());
			m_avAllLines[iLine] = oLine.position.toVector2xz();

			// A line exactly at x = 0 counts as left.
			if (oLine.position.x > 0)
			{
				m_avRightLines[indexRight] = oLine.position.toVector2xz();
				indexRight++;
			}
			else
			{
				m_avLeftLines[indexLeft] = oLine.position.toVector2xz();
				indexLeft++;
			}
		}
	}

	public void distanceToCourt()
	{
		
	}
}
