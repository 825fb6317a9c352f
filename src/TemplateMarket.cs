using System;
using System.Collections.Generic;

/// <summary>
/// Market: buys a product by its id (Market.Buy) through the billing (Payment, OpenIAB, which the
/// shop, In.Market, starts) and tells whether the purchase succeeded or failed; LoadWindowController
/// waits on these events. Only the answer to its own purchase counts, as the billing's events
/// also answer the shop's. The products bought here are Ui.Market.Tab.Item children: a bought one
/// runs its onbought expression, as in the shop.
/// </summary>
public class TemplateMarket : TemplateBase
{
    public event EventHandler OnPurchaseFailed;
    public event EventHandler OnPurchaseSuccess;

    private Payment mPayment;

    private IEnumerable<TemplateUiMarketTabItem> mProducts;

    private bool mIsBuying;

    public override void OnSetup(UTXmlParser.Tag tag)
    {
        mPayment = gameObject.AddComponent<Payment>();
        mPayment.OnPurchaseSucceded += HandleOnPurchaseSucceded;
        mPayment.OnPurchaseFailed += HandleOnPurchaseFailed;
    }

    public override void OnStart()
    {
        mProducts = FindAllTemplates<TemplateUiMarketTabItem>();
    }

    public void Buy(string productId)
    {
        mIsBuying = true;
        mPayment.BuyProduct(productId);
    }

    private void HandleOnPurchaseSucceded(OnePF.Purchase purchase)
    {
        if (!mIsBuying)
        {
            return;
        }

        mIsBuying = false;
        foreach (TemplateUiMarketTabItem product in mProducts)
        {
            product.HandleOnPurchaseSucceded(purchase.Sku);
        }

        if (OnPurchaseSuccess != null)
        {
            OnPurchaseSuccess(this, EventArgs.Empty);
        }
    }

    private void HandleOnPurchaseFailed(int errorCode, string error)
    {
        if (!mIsBuying)
        {
            return;
        }

        mIsBuying = false;
        if (OnPurchaseFailed != null)
        {
            OnPurchaseFailed(this, EventArgs.Empty);
        }
    }
}
