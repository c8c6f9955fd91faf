/*
 * Clamps a value into m_vValueRange and applies it as the charge transform's x scale.
 */
using UnityEngine;

public class ChargeBar : MonoBehaviour
{
	public Vector2 m_vValueRange;
	public Transform m_oCharge;

	public void setValue(float _fValue)
	{
		_fValue = Mathf.Clamp(_fValue, m_vValueRange.x, m_vValueRange.y);
		m_oCharge.scaleX(_fValue);
	}
}
