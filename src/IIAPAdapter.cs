/*
 * Base class for store adapters: subclasses make the store calls, and the protected helpers pass
 * results to the popup layer, which refreshes an open shop screen or shows a failure text.
 */
using System;
using System.Collections.Generic;

public abstract class IIAPAdapter
{
	public Action<eIAP> OnPurchaseSuccess;

	public abstract void Init();
	public abstract Dictionary<eIAP, IAPProduct> GetIAPs();
	public abstract bool IsAvailable();
	public abstract void Purchase(eIAP product);
	public abstract void RestorePurchase();

	public void PurchaseProduct(eIAP product)
	{
		Purchase(product);
	}

	protected void OnProductsArrived(Dictionary<eIAP, IAPProduct> products)
	{
		// The check lets products arrive while no popup layer exists; the refresh only happens
		// once one does.
		if (CGame.popupLayer != null) {
			CGame.popupLayer.RefreshIAPScreenGUI();
		}
	}

	protected void OnPurchaseFailed(eIAP product, string reason)
	{
		CGame.popupLayer.ShowInfoPopupGUI(reason);
	}
}
