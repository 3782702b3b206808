/*
 * Popup offering the Casanova purchase. While enabled, it listens for IAPManager transaction
 * results and hides on every result, failed ones included. Its Hide also tells LevelSelection that
 * the popup has closed.
 */
using UnityEngine;

public class IAPPopupMenu : AnimatedMenu
{
	private void OnEnable()
	{
		IAPManager.onItemTransactionCompleted += OnItemTransactionSucceeded;
	}

	private void OnDisable()
	{
		IAPManager.onItemTransactionCompleted -= OnItemTransactionSucceeded;
	}

	public void BuyCasanova()
	{
		IAPManager.Instance.Buy(IAPManager.ItemType.Casanova);
	}

	public override void Hide()
	{
		base.Hide();

		LevelSelection.Instance.HideIAPPopup();
	}

	public override void Show()
	{
		base.Show();

		FlurryAgent.Instance.logEvent(name + " Shown");
	}

	private void OnItemTransactionSucceeded(IAPManager.ItemType itemType, bool success)
	{
		Hide();
	}
}
