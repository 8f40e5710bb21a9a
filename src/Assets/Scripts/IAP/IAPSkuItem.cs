using System;

// One item of the store: its sku, price text and what a purchase gives.
[Serializable]
public class IAPSkuItem
{
	public string sku;
	public bool consumable;
	public string priceInfo;
	public Boo.Lang.ICallable purchaseItemCallback;
	public int customValInt1;

	public IAPSkuItem(string sku, bool consumable, string priceInfo, Boo.Lang.ICallable purchaseItemCallback, int customValInt1)
	{
		this.sku = sku;
		this.consumable = consumable;
		this.priceInfo = priceInfo;
		this.purchaseItemCallback = purchaseItemCallback;
		this.customValInt1 = customValInt1;
	}
}
