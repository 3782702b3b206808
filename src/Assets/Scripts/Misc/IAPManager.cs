/*
 * A persistent singleton around Billing.BillingService. A paid purchase, or a restore that
 * includes the casanova product, sets both unlock flags in DataLoader and saves them. Each
 * reported outcome is logged and raised to onItemTransactionCompleted.
 */
using UnityEngine;

public class IAPManager : MonoBehaviour 
{
	public enum ItemType
	{
		Casanova
	}
	
	public delegate void ItemTransactionCompleted(ItemType itemType, bool success);
	public static event ItemTransactionCompleted onItemTransactionCompleted;
	
	const string CASANOVA_PRODUCT_ID = "casanova";
	
	#region Singleton
	
	static IAPManager _instance = null;
	public static IAPManager Instance
	{
		get
		{
			if(_instance == null)
			{
				GameObject iapGO = new GameObject("IAPManager");
				_instance = iapGO.AddComponent<IAPManager>();
			}
			
			return _instance;
		}
	}
	
	void Awake()
	{
		if(_instance != null)
		{
			Destroy(gameObject);
			return;
		}
		
		_instance = this;
		DontDestroyOnLoad(gameObject);
	}
	
	#endregion
	
	public void Buy(ItemType itemType)
	{
		// The product ID is fixed, so itemType only labels the result sent to listeners.
		Billing.BillingService.Purchase(CASANOVA_PRODUCT_ID, delegate(bool paid) {
			if(paid)
				UnlockCasanova();
			
			TransactionCompleted(itemType, paid);
		});
	}
	
	public void RestoreItems()
	{
		Billing.BillingService.Restore(delegate(string[] owned) {
			// Unlocks only if casanova was restored, but reports success whenever any product ID
			// came back; an empty array reports false.
			if(System.Array.IndexOf(owned, CASANOVA_PRODUCT_ID) >= 0)
				UnlockCasanova();
			
			TransactionCompleted(ItemType.Casanova, owned.Length > 0);
		});
	}
	
	public void ResetAllPurchases()
	{
		// Clears the flags without calling SaveData, unlike UnlockCasanova.
		DataLoader.Instance.SetBool("IAP_Casanova", false);
		DataLoader.Instance.SetBool("IAP_HardcoreWorld", false);
	}
	
	void UnlockCasanova()
	{
		DataLoader.Instance.SetBool("IAP_Casanova", true);
		DataLoader.Instance.SetBool("IAP_HardcoreWorld", true);
		DataLoader.Instance.SaveData();
	}
	
	void TransactionCompleted(ItemType itemType, bool success)
	{
		Debug.Log("IAPManager::TransactionCompleted(" + itemType + ", " + success + ")");
		
		if(onItemTransactionCompleted != null)
			onItemTransactionCompleted(itemType, success);
	}
}
