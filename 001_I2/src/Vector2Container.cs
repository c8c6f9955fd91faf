/*
 * Holds a Vector2 that parts share (FENVERIXVector2 with the Container reference type), such as
 * a stick direction.
 */
using UnityEngine;

public class Vector2Container : MonoBehaviour
{
	public Vector2 m_Value;
}
