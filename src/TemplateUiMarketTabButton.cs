/*
 * A market tab button. Pressing it hides all tabs through the store, shows its own tab, closes the
 * store's more and buy dialogs, and makes this button non-interactive until OnTabSwitch enables it
 * again. SetStore must be called before any press.
 */
using UnityEngine;
using Alvonor.Core;

public class TemplateUiMarketTabButton : TemplateUiButton
{
    private TemplateUiMarketTab controlTab;

    private TemplateInMarket store;

    public TemplateUiMarketTab Tab
    {
        get
        {
            return controlTab;
        }
    }

    public override void OnSetup(UTXmlParser.Tag tag)
    {
        // Base setup runs first, so the click handler and the onpress action are wired before the
        // tab is resolved.
        base.OnSetup(tag);
        var path = tag.FindAttribute("tabControl");
        if (path != null)
        {
            controlTab = TemplateRoot.Instance.
                FindTemplate<TemplateUiMarketTab>(path.Value);
        }
        else
        {
            // Looking for tab path 
            int dot = name.ToLower().IndexOf(".button");
            // Without a tabControl attribute, the tab comes from the name. For
            // "Market.Tab1.Button", ".button" is found case-insensitively at index 11, so the
            // lookup is for "Market.Tab1". A name that starts with ".button" gives 0 and is
            // rejected.
            if (dot > 0)
            {
                var candidate = name.Remove(dot);
                var canditadeTab = TemplateRoot.Instance.
                    FindTemplate<TemplateUiMarketTab>(candidate);
                if (canditadeTab != null)
                {
                    controlTab = canditadeTab;
                }
                else {
                    XLog.OutError(" tabControl doesn't control anything " + name + " can't find tab");
                }
            }
            else
            {
                XLog.OutError(" tabControl doesn't control anything " + name);
            }


        }
    }

    public TemplateInMarket Store {

		get
		{
			return store;
		}
	}

    public void SetStore(TemplateInMarket setStore)
    {
        store = setStore;
    }

	protected override void ActionOnPress ()
	{
		store.HideAllTabs ();
        if (store.AnimationShowClip != null)
        {
            controlTab.ShowBar(store.AnimationShowClip);
        }
        else
        {
            controlTab.ShowBar();
        }
        store.CloseDialogMore();
        store.CloseDialogBuy();
        SetInterActive(false);
    }   

    public void OnTabSwitch()
    {
        SetInterActive(true);
    }
}
