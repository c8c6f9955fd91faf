/*
 * Shows up to five controller hints, each an icon plus a localized label. Every public setter
 * passes its own icon and label pair to SetButton. Passing null hides both parts, while any other
 * source copies its category, term and parameters onto the serialized label and redraws it.
 */
using UnityEngine;

public class TitleChart : MonoBehaviour {
	[SerializeField] private GameObject m_cancelIcon;
	[SerializeField] private GameObject m_acceptIcon;
	[SerializeField] private GameObject m_topIcon;
	[SerializeField] private GameObject m_leftIcon;
	[SerializeField] private GameObject m_stickIcon;


	[SerializeField] private BasicLocalize m_cancelText;
	[SerializeField] private BasicLocalize m_acceptText;
	[SerializeField] private BasicLocalize m_topText;
	[SerializeField] private BasicLocalize m_leftText;
	[SerializeField] private BasicLocalize m_stickText;

	public void SetCancel( BasicLocalize text ) {
		SetButton( m_cancelIcon, m_cancelText, text );
	}

	public void SetAccept( BasicLocalize text ) {
		SetButton( m_acceptIcon, m_acceptText, text );
	}

	public void SetTop( BasicLocalize text ) {
		SetButton( m_topIcon, m_topText, text );
	}

	public void SetLeft( BasicLocalize text ) {
		SetButton( m_leftIcon, m_leftText, text );
	}

	public void SetStick( BasicLocalize text ) {
		SetButton( m_stickIcon, m_stickText, text );
	}

	/// <summary>
	/// The source component is only read; its fields are assigned to the serialized label, which
	/// refreshes through UpdateText.
	/// </summary>
	private void SetButton( GameObject icon, BasicLocalize textDest, BasicLocalize textSource ) {
		bool active = textSource != null;
		icon.SetActive( active );
		textDest.gameObject.SetActive( active );

		if( active ) {
			textDest.m_sCategory = textSource.m_sCategory;
			textDest.m_sTerm = textSource.m_sTerm;
			textDest.m_params = textSource.m_params;
			textDest.UpdateText();
		}
	}
}
