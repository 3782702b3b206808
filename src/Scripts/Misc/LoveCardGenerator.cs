/*
 * Shows one costume at a time from a DecorativeObject's sprite list, with its localized quote and
 * author. Previous and Next step through the list with wrap-around, and the current costume's name
 * can be shared through FacebookManager.
 */
using UnityEngine;

public class LoveCardGenerator : MonoBehaviour 
{
	[SerializeField]
	DecorativeObject m_decoObject;

	[SerializeField]
	UI2DSprite m_costume;

	[SerializeField]
	UILabel m_quoteLabel;

	[SerializeField]
	UILabel m_authorLabel;

	int m_currentIndex;

	void Start()
	{	
		Refresh();
	}

	public void Previous()
	{
		// Stepping back from index 0 wraps to the last sprite.
		m_currentIndex = Mod(m_currentIndex - 1, m_decoObject.m_sprites.Count);

		Refresh();
	}

	public void Next()
	{
		m_currentIndex = Mod(m_currentIndex + 1, m_decoObject.m_sprites.Count);
		
		Refresh();
	}

	void Refresh()
	{
		DecorativeObject.SpriteObject so = m_decoObject.m_sprites[m_currentIndex];
				
		m_costume.sprite2D = so.sprite;

		m_costume.transform.localPosition = so.positionUI;

		// The key is built from the upper-cased sprite name, e.g. name abc gives
		// COSTUME_ABC_QUOTE.
		string quoteKey = "COSTUME_" + so.name.ToUpper() + "_QUOTE";

		string quote = string.Empty;
		string author = string.Empty;
		LocalizationManager.Instance.GetLocalizedQuote(quoteKey, out quote, out author);

		m_quoteLabel.text = quote;
		m_authorLabel.text = author;
	}

	public void ShareToFacebook()
	{
		FacebookManager.Instance.PostLoveCard(m_decoObject.m_sprites[m_currentIndex].name);
	}

	/// <summary>
	/// Unlike %, this stays in 0..m-1 for positive m: Mod(-1, 5) has -1 % 5 = -1, then adds 5 to
	/// give 4.
	/// </summary>
	int Mod(int x, int m) 
	{
		int r = x % m;
		
		return r<0 ? r + m : r;
	}

	public void BackButtonPressed()
	{
        LoaderManager.Instance.LoadLevelSelection(false);
	}
}
