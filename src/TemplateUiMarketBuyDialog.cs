/*
 * Runs a purchase confirmation dialog for a market item. Setup finds the ok button, cancel button
 * and info text by the ok, cancel and info attributes, or else by this template's name plus ".ok",
 * ".cancel" or ".info". It then subscribes Buy and Cancel to the buttons' onPress. SetItem picks
 * the item and shows its description. SetStore must be called before any press, Open or Close,
 * because all of these go through the store.
 */
using UnityEngine;
using Alvonor.Core;

public class TemplateUiMarketBuyDialog : TemplateBase
{
    private TemplateUiMarketBuyDialogOk mBuy;

    private TemplateUiMarketBuyDialogCancel mCancel;

    private TemplateUiText mText;

    private TemplateInMarket store;

    private bool isOpen;

    private TemplateUiMarketTabItem itemBuy;

    public TemplateInMarket Store
    {
        get
        {
            return store;
        }
    }

    public bool IsOpen
    {
        get
        {
            return isOpen;
        }
    }

    public override void OnSetup(UTXmlParser.Tag tag)
    {
        var ok = tag.FindAttribute("ok");
        if (ok != null)
        {
            mBuy = TemplateRoot.Instance.
                FindTemplate<TemplateUiMarketBuyDialogOk>(ok.Value);
        }
        else
        {
            // For example, a dialog named "market.buy" with no ok attribute looks for a template
            // named "market.buy.ok".
            mBuy = TemplateRoot.Instance.
                FindTemplate<TemplateUiMarketBuyDialogOk>(name + ".ok");
        }

        if (mBuy == null)
            XLog.OutError("Ok button not init " + name);

        var cancel = tag.FindAttribute("cancel");
        if (cancel != null)
        {
            mCancel = TemplateRoot.Instance.
                FindTemplate<TemplateUiMarketBuyDialogCancel>(cancel.Value);
        }
        else
        {
            mCancel = TemplateRoot.Instance.
                FindTemplate<TemplateUiMarketBuyDialogCancel>(name + ".cancel");
        }

        if (mCancel == null)
            XLog.OutError("cancel button not init " + name);

        var text = tag.FindAttribute("info");
        if (text != null)
        {
            mText = TemplateRoot.Instance.
                FindTemplate<TemplateUiText>(text.Value);
        }
        else
        {
            mText = TemplateRoot.Instance.
                FindTemplate<TemplateUiText>(name + ".info");
        }

        if (mText == null)
            XLog.OutError("info buy dialog not init " + name);

        mBuy.onPress += Buy;
        mCancel.onPress += Cancel;
    }

    public void SetItem(TemplateUiMarketTabItem item)
    {
        itemBuy = item;
        if (item.Description == null)
        {
            // A missing description clears the text, so the previous item's description is not
            // left showing.
            mText.Value = string.Empty;
        }
        else {
            mText.Value = item.Description;
        }
    }

    public void SetStore(TemplateInMarket setStore)
    {
        store = setStore;
    }

    private void Buy()
    {
        // The purchase goes to the store first, and only then is the store asked to close this
        // dialog.
        store.BuyItem(itemBuy);
        store.CloseDialogBuy();
    }

    private void Cancel()
    {
        store.CloseDialogBuy();
    }

    public void Open()
    {
        // isOpen makes repeated Open calls do nothing until Close runs. When there is a show clip,
        // ShownAfter receives the clip's length.
        if (!isOpen)
        {
            if (Store.AnimationShowClip != null)
            {
                UTGameObject.Play(gameObject, Store.AnimationShowClip);
                ShownAfter(Store.AnimationShowClip.length);
            }
            else
            {
                ShownAfter();
            }
            isOpen = true;
        }
    }

    public void Close()
    {
        if (isOpen)
        {
            if (Store.AnimationHideClip != null)
            {
                UTGameObject.Play(gameObject, Store.AnimationHideClip);
                // Hiding waits for the hide clip's length, or passes zero when the store has no
                // hide clip.
                DisableAfter(Store.AnimationHideClip.length);
            }
            else
            {
                DisableAfter(0.0f);
            }
            isOpen = false;
        }
    }
}
