/*
 * Sets the sibling UILabel's text on Start to the localized string for the configured id.
 */
using UnityEngine;

public class LocalizedText : MonoBehaviour 
{
	[SerializeField]
	string m_textId;

	void Start()
	{
		GetComponent<UILabel>().text = LocalizationManager.Instance.GetLocalizedText(m_textId);
	}	
}
