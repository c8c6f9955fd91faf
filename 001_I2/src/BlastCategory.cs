/*
 * Stores one eSuperBlastElement value on a game object, set in the inspector.
 */
using UnityEngine;

public class BlastCategory : MonoBehaviour
{
    public eSuperBlastElement m_SuperBlastElement;
}
