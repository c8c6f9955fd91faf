/*
 * Shows or hides the whole object at once and tints every listed image one colour.
 */
using UnityEngine;
using UnityEngine.UI;

public class LinesInDraw : MonoBehaviour
{
    public Image[] m_images;
    public void SetVisible(bool value)
    {
        gameObject.SetActive(value);
    }

    public void SetColor(Color color)
    {
        // Recolours each assigned image in array order; a null array throws.
        for (int i = 0; i < m_images.Length; i++)
        {
            m_images[i].color = color;
        }
    }
}
