/*
 * Shows a page counter with up and down arrows, and hides it entirely when there is only one page.
 */
using TMPro;
using UnityEngine;

public class PageMarker : MonoBehaviour
{
    public TextMeshProUGUI pageText;
    public GameObject m_page;
    public GameObject m_pageUp;
    public GameObject m_pageDown;

    public void SetVisible(bool value)
    {
        m_page.SetActive(value);
    }

    public void UpdateMarker(int currentPage, int numPages)
    {
        m_page.SetActive(numPages > 1);
        m_pageDown.SetActive(currentPage < numPages - 1);
        m_pageUp.SetActive(currentPage > 0);
        // Pages are counted from zero but shown from one: page 0 of 3 reads "1/3", with only the
        // down arrow active.
        pageText.text = currentPage + 1 + "/" + numPages;
    }
}
