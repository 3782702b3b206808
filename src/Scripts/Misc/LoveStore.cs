/*
 * Runs a store menu with one purchasable item and a restore action. The buy button is refreshed
 * whenever the menu is shown and after every transaction callback while enabled. It is disabled
 * once the item is owned, and then shows a purchased label in place of its price.
 */
using UnityEngine;

public class LoveStore : AnimatedMenu 
{
	[SerializeField]
	UIButton m_casanovaBuyButton;

	void OnEnable()
	{
		IAPManager.onItemTransactionCompleted += OnItemTransactionSucceeded;
	}
	
	void OnDisable()
	{
		IAPManager.onItemTransactionCompleted -= OnItemTransactionSucceeded;
	}

	public override void Show()
	{
		Setup();

		base.Show();

		FlurryAgent.Instance.logEvent("Love Store Shown");
	}

	public void BuyCasanova()
	{
		IAPManager.Instance.Buy(IAPManager.ItemType.Casanova);
	}

	public void RestoreIAPs()
	{
		IAPManager.Instance.RestoreItems();
	}

	void Setup()
	{
		m_casanovaBuyButton.isEnabled = (DataLoader.Instance.GetBool("IAP_Casanova", false) == false);

		if(!m_casanovaBuyButton.isEnabled)
		{
			m_casanovaBuyButton.transform.FindChild("Price").GetComponent<UILabel>().text 
				= LocalizationManager.Instance.GetLocalizedText("UI_IAPPURCHASED"); 
		}
	}

	void OnItemTransactionSucceeded(IAPManager.ItemType itemType, bool success)
	{
		Setup();
	}
}
