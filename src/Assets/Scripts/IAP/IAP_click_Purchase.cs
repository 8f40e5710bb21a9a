/*
 * Drives a store button. On enable it waits for the IAP manager to finish initializing, then shows
 * the item's price and, for an owned non-consumable, applies the purchased look. Click starts
 * BuySku only for consumables or unowned non-consumables and passes CallbackAfterPurchase. That
 * callback forwards the sku by SendMessage to the configured objects and refreshes the purchased
 * look. UpdatePrice reruns the same Init coroutine.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

[Serializable]
public class IAP_click_Purchase : MonoBehaviour
{
	// sku cannot be changed in inspector
	[HideInInspector]
	public string sku;

	[Tooltip("item do wyświetlenia ceny")] 
	public TextMesh setPriceText = null;

	[Tooltip("Obiekty na których zostanie wywołany callback po zakupie")] 
	public GameObject[] callbackAfterPurchaseObjects = null;
	[Tooltip("Funkcja wywołana po zakupie (parametr sku)")] 
	public string callbackAfterPurchaseFunction = null;
	
	[Tooltip("Non-consumable - czy efekt clika ma być zablokowany na zakupionym")] 
	public bool disableClickIfPurchased = true;
	[Tooltip("Non-consumable - zmiana materiału na zakupionym")] 
	public Material setMaterialIfPurchased = null;
	[Tooltip("Non-consumable - chowamy te obiekty gdy jest kupiony")]
	public GameObject[] hideObjectsIfPurchased = null;
	[Tooltip("Non-consumable - pokazujemy te obiekty gdy jest kupiony")]
	public GameObject[] showObjectsIfPurchased = null;

	public virtual void OnEnable() { StartCoroutine(Init()); }

	/// <summary>
	/// An already owned non-consumable is updated at once; otherwise Init first waits for
	/// initialization, so ownership restored during it is shown. With no manager instance, the wait
	/// loops end immediately.
	/// </summary>
	public virtual IEnumerator Init()
	{
		if (!IAPSku.IsConsumable(sku))
		{
			if (!IAPSku.IsNonConsumablePurchased(sku))
				while (IAPManager.Instance() && !IAPManager.Instance().IsInitializationFinished()) yield return null;
			UpdatePurchasedNonConsumable();
		}

		if (setPriceText)
		{
			while (IAPManager.Instance() && !IAPManager.Instance().IsInitializationFinished()) yield return null;

			// The price text is set only when a manager exists, and a pending free bonus item
			// replaces the price with a translated label. TextChanged lets a listener on the text
			// object react; having no receiver is allowed.
			if (IAPManager.Instance())
			{
				if (IAPManager.Instance().IsNextPurchaseFreeBonusItem())
					setPriceText.text = Trl.Get("tIAPNextFreeItemLabel");
				else setPriceText.text = IAPManager.Instance().GetRealPriceInfo(sku);
				setPriceText.gameObject.SendMessage("TextChanged", SendMessageOptions.DontRequireReceiver);
			}
		}
	}

	public virtual void UpdatePrice() { StartCoroutine(Init()); }

	public virtual void Click()
	{
		// attempt to buy only consumables or non-consumables that are not already purchased
		if (IAPManager.Instance())
			if (IAPSku.IsConsumable(sku) || (!IAPSku.IsNonConsumablePurchased(sku)))
				StartCoroutine(IAPManager.Instance().BuySku(sku, new CallableAction<string>(CallbackAfterPurchase)));
	}

	public virtual void CallbackAfterPurchase(string sku)
	{
		// Messages are sent only when both the object list and the function name are non-empty;
		// receivers without that method are ignored.
		if (callbackAfterPurchaseObjects.Length > 0 && callbackAfterPurchaseFunction.Length > 0)
		{
			for (int i=0; i<callbackAfterPurchaseObjects.Length; ++i)
				callbackAfterPurchaseObjects[i].SendMessage(callbackAfterPurchaseFunction, sku, SendMessageOptions.DontRequireReceiver);
		}

		UpdatePurchasedNonConsumable();
	}


	protected virtual void UpdatePurchasedNonConsumable()
	{

		// Only owned non-consumables are changed here, and nothing in this component reverts these
		// changes. Null entries in the hide and show arrays are skipped.
		if (!IAPSku.IsConsumable(sku) && IAPSku.IsNonConsumablePurchased(sku))
		{
			// non consumable purchased
			if (disableClickIfPurchased)
				this.gameObject.SendMessage("Disable", SendMessageOptions.DontRequireReceiver);

			if (setMaterialIfPurchased)
				this.renderer.material = setMaterialIfPurchased;

			for (int i=0; i<hideObjectsIfPurchased.Length; i++)
				if (hideObjectsIfPurchased[i])
					hideObjectsIfPurchased[i].SetActive(false);

			for (int i=0; i<showObjectsIfPurchased.Length; i++)
				if (showObjectsIfPurchased[i])
					showObjectsIfPurchased[i].SetActive(true);
		}
	}
};
