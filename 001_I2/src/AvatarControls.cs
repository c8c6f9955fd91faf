/*
 * Keeps a list of shared customization controls and finds one by name with a linear scan,
 * returning the first entry whose name matches, or null when none does.
 */
using UnityEngine;
using System.Collections.Generic;

[ExecuteInEditMode]
public class AvatarControls : MonoBehaviour
{
    public List<Avatar.CustomizationControl> m_controlList;

    public Dictionary<string, Avatar.CustomizationControl> m_controlsDict = new Dictionary<string, Avatar.CustomizationControl>();

    public Avatar.CustomizationControl? GetControl(string name)
    {
        for (int i = 0; i < m_controlList.Count; i++)
        {
            if (m_controlList[i].name == name)
            {
                return m_controlList[i];
            }
        }
        return null;
    }
}
