/*
 * In-game shop menu that links item, tab-button and dialog templates to a single OpenIAB Payment
 * component. OnSetup reads the store, dialog, animation and key attributes, adds the Payment
 * component and subscribes to its purchase results. OnStart then gathers every item and tab button
 * in the subtree, gives each a back-reference through SetStore, and initialises Payment with the
 * SKUs of in-app items. Items are kept by name so purchase results and UpdateItems can reach them
 * all. Opening either dialog closes the other. Purchase results, HideAllTabs and UpdateItems use
 * collections that only OnStart fills.
 */
using System;
using System.Collections.Generic;
using OnePF;
using UnityEngine;
using UTXmlParser;
using Alvonor.Core;
using Attribute = UTXmlParser.Attribute;

public class TemplateInMarket : TemplateUiMenu
{
    private Payment mPayment;

    public enum StoreTypes
    {
        OpenIAB
    }

    private Dictionary<String, TemplateUiMarketTabItem> items;
    private IEnumerable<TemplateUiMarketTabButton> tabButtons;
    private TemplateUiMarketMoreDialog mDialog;
    private TemplateUiMarketBuyDialog mBuyDialog;

    private AnimationClip animationShow;
    private AnimationClip animationHide;

    private string iOsKey;
    private string googlePlayKey;

    private StoreTypes storeType;

    /// <summary>
    /// Starts as an empty delegate, so invoking it never finds null; each tab button adds its
    /// OnTabSwitch in OnStart.
    /// </summary>
    public Action onTabSwitch = () => { };

    public AnimationClip AnimationShowClip
    {
        get { return animationShow; }
    }

    public AnimationClip AnimationHideClip
    {
        get { return animationHide; }
    }

    public override void OnSetup(Tag tag)
    {
        base.OnSetup(tag);

        Attribute attrType = tag.FindAttribute("store");
        if (attrType != null)
        {
            // OpenIAB is the only store type, so every branch selects it.
            if (attrType.Value.CompareTo("OpenIAB") == 0)
            {
                storeType = StoreTypes.OpenIAB;
            }
            else
            {
                storeType = StoreTypes.OpenIAB;
            }
        }
        else
        {
            storeType = StoreTypes.OpenIAB;
        }

        if (storeType == StoreTypes.OpenIAB)
        {
            // Added here because the purchase handlers subscribed below and the Initialize call in
            // OnStart both use it.
            mPayment = base.gameObject.AddComponent<Payment>();
        }

        Attribute attrMoreDialog = tag.FindAttribute("moreDialog");
        if (attrMoreDialog != null)
        {
            // Looked up by name from the template root; SetStore hands the dialog a reference to
            // this store.
            mDialog = TemplateRoot.Instance.FindTemplate<TemplateUiMarketMoreDialog>(attrMoreDialog.Value);
            mDialog.SetStore(this);
            
        }

        Attribute attrBuyDialog = tag.FindAttribute("buyDialog");
        if (attrBuyDialog != null)
        {
            mBuyDialog = TemplateRoot.Instance.FindTemplate<TemplateUiMarketBuyDialog>(attrBuyDialog.Value);
            mBuyDialog.SetStore(this);
        }

        Attribute attrAnimationShow = tag.FindAttribute("animationShow");
        if (attrAnimationShow != null)
        {
            // The clip is fetched with TemplateUtResource.FindResource using the attribute's
            // value, and is exposed through AnimationShowClip.
            animationShow = TemplateUtResource.FindResource(attrAnimationShow.Value).AsAnimation;
        }

        Attribute attrAnimationHide = tag.FindAttribute("animationHide");
        if (attrAnimationHide != null)
        {
            animationHide = TemplateUtResource.FindResource(attrAnimationHide.Value).AsAnimation;
        }

        Attribute attrIOs = tag.FindAttribute("iOs");
        if (attrIOs != null)
        {
            iOsKey = attrIOs.Value.ToString();
        }

        Attribute attrGooglePlay = tag.FindAttribute("googleplay");
        if (attrGooglePlay != null)
        {
            googlePlayKey = attrGooglePlay.Value.ToString();
        }

        if (storeType == StoreTypes.OpenIAB)
        {
            mPayment.OnPurchaseSucceded += HandleOnPurchaseSucceded;
            mPayment.OnPurchaseFailed += HandleOnPurchaseFailed;
        }


    }

    private void HandleOnPurchaseFailed(int errorCode, string error)
    {
        XLog.OutError("Error " + errorCode + " : " +  error);
    }

    /// <summary>
    /// Each item is handed the purchased SKU; this handler does no filtering of its own.
    /// </summary>
    private void HandleOnPurchaseSucceded(OnePF.Purchase obj)
    {
        foreach (var template in items.Values)
        {
            template.HandleOnPurchaseSucceded(obj.Sku);
        }
    }

    public override void OnStart()
    {
        // FindAllTemplates reaches items at any depth below the menu, not just direct children.
        IEnumerable<TemplateUiMarketTabItem> templates = this.FindAllTemplates<TemplateUiMarketTabItem>();

        items = new Dictionary<String, TemplateUiMarketTabItem>();

        if (storeType == StoreTypes.OpenIAB)
        {
            List<String> listSkus = new List<String>();

            foreach (TemplateUiMarketTabItem item in templates)
            {
                if (item.IsInAppPurchase)
                {
                    // Only in-app items contribute SKUs, which go to Payment.Initialize together
                    // with the Google Play key read in OnSetup.
                    listSkus.Add(item.GooglePlay_SKU);
                }
            }

            mPayment.Initialize(new OpenIABKeys { Key = OpenIABKeys.Markets.GooglePlay, APIKey = googlePlayKey }, listSkus);
        }

        foreach (TemplateUiMarketTabItem template in templates)
        {
            template.SetStore(this);
            // Keyed by template name, so two items with the same name make Dictionary.Add throw.
            items.Add(template.name, template);
        }

        tabButtons = this.FindAllTemplates<TemplateUiMarketTabButton>();

        foreach (TemplateUiMarketTabButton button in tabButtons)
        {
            button.SetStore(this);
            onTabSwitch += button.OnTabSwitch;


        }

        // All tab bars are hidden and onTabSwitch fires. The loop below breaks after one pass, so
        // it shows only the first button's tab and makes that button non-interactive; with no
        // buttons, nothing is shown.
        HideAllTabs();

        foreach (TemplateUiMarketTabButton button in tabButtons)
        {
            button.Tab.ShowBar();
            button.SetInterActive(false);
            break;
        }

    }

    /// <summary>
    /// Buy buttons are refreshed every time the menu is shown.
    /// </summary>
    public override void OnShown()
    {
        UpdateItems();
    }

    public void HideAllTabs()
    {
        foreach (TemplateUiMarketTabButton button in tabButtons)
        {
            button.Tab.HideBar();
        }

        onTabSwitch();
    }

    public void ShowDialogMore(TemplateUiMarketTabItemMore itemMore, string more)
    {
        ShowDialogMore(itemMore, more, null);
    }

    /// <summary>
    /// Opening this dialog closes the buy dialog. A null sprite hides the dialog's image instead of
    /// keeping the previous one.
    /// </summary>
    public void ShowDialogMore(TemplateUiMarketTabItemMore itemMore, string more, Sprite sprite)
    {
        if (mDialog != null)
        {
            mDialog.SetText(more);
            if (sprite != null)
            {
                mDialog.SetSprite(sprite);
            }
            else
            {
                mDialog.HideSprite();
            }
            
            mDialog.Open();
        }

        if (mBuyDialog != null)
        {
            mBuyDialog.Close();
        }
    }

    public void ShowDialogBuy(TemplateUiMarketTabItem item)
    {
        if (mBuyDialog != null)
        {
            mBuyDialog.SetItem(item);
            mBuyDialog.Open();
        }

        if (mDialog != null)
        {
            mDialog.Close();
        }
    }

    public void CloseDialogMore()
    {
        if (mDialog != null)
        {
            mDialog.Close();
        }
    }

    public void CloseDialogBuy()
    {
        if (mBuyDialog != null)
        {
            mBuyDialog.Close();
        }
    }

    /// <summary>
    /// Each item's buy button is made interactive exactly when CanBuy returns true, and its select
    /// button is then refreshed.
    /// </summary>
    public void UpdateItems()
    {
        foreach(var item in items.Values)
        {

            if (item.CanBuy())
            {
                item.SetInterActiveBuyButton(true);
            }
            else
            {
                item.SetInterActiveBuyButton(false);
            }

            item.CheckSelectButton();
        }
    }

    /// <summary>
    /// Refreshes every item after the purchase, not just the one bought.
    /// </summary>
    public void BuyItem(TemplateUiMarketTabItem item)
    {
        item.Buy();
        UpdateItems();

    }

    /// <summary>
    /// Hands the SKU to Payment; the outcome is reported through the handlers subscribed in
    /// OnSetup.
    /// </summary>
    public void BuyInApp(string sku)
    {
        if (storeType == StoreTypes.OpenIAB)
        {
            mPayment.BuyProduct(sku);
        }
    }

}
