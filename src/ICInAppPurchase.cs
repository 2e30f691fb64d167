/*
 * The platform's in-app purchase service as IAPManager drives it; GetInstance makes the one for
 * this platform (the Android store's) on first use.
 */
using System.Collections.Generic;

public abstract class ICInAppPurchase
{
	public enum TRANSACTION_STATE
	{
		NONE,
		ACTIVE,
		SUCCESS,
		FAILED,
		CANCELLED,
		INTERRUPTED,
	}

	private static ICInAppPurchase _instance;

	public static ICInAppPurchase GetInstance()
	{
		if (_instance == null)
			_instance = new CInAppPurchaseAndroid();
		return _instance;
	}

	public abstract void Init(string[] products, string marketPublicKey);
	public abstract void Update();
	public abstract bool IsTurnedOn();
	public abstract bool IsAvailable();
	public abstract string RetrieveProduct();
	public abstract CInAppPurchaseProduct[] GetAvailableProducts();
	public abstract void SetAmount(string productID, int amount);
	public abstract void BuyProduct(string product);
	public abstract TRANSACTION_STATE GetPurchaseTransactionStatus();
	public abstract void FinishCurrentRetrieveTransaction();
	public abstract void StatisticsCustomParameters(Dictionary<string, object> customsParams);
}
