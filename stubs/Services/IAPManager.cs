// Stand-in for the store's billing plug-in. It answers unpaid: a purchase waits until
// ApprovePendingPurchase() (stand-in only, called by a test) completes it as the store would.
using System.Collections;
using UnityEngine;

public class IAPManager : MonoBehaviour
{
	static IAPManager instance;

	public string pendingSku;
	Boo.Lang.ICallable pendingCallback;

	public static IAPManager Instance()
	{
		if (!instance)
		{
			GameObject go = new GameObject("IAPManager");
			DontDestroyOnLoad(go);
			instance = go.AddComponent<IAPManager>();
		}
		return instance;
	}

	public virtual bool IsInitializationFinished() { return true; }

	public virtual bool IsNextPurchaseFreeBonusItem() { return false; }

	public virtual string GetRealPriceInfo(string sku)
	{
		IAPSkuItem item = IAPSku.FindItem(sku);
		return item != null ? item.priceInfo : "";
	}

	public virtual IEnumerator BuySku(string sku, Boo.Lang.ICallable callback)
	{
		pendingSku = sku;
		pendingCallback = callback;
		Debug.Log("IAPManager.BuySku " + sku + ": waiting for payment");
		yield break;
	}

	public virtual void ApprovePendingPurchase()
	{
		IAPSkuItem item = IAPSku.FindItem(pendingSku);
		if (item == null) return;
		IAPSku.OnPurchasedItem(item);
		if (pendingCallback != null) pendingCallback.Call(new object[] { pendingSku });
		pendingSku = null;
		pendingCallback = null;
	}
}
