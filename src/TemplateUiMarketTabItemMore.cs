/*
 * A "more" button that, when pressed, asks its market item's store to show the more-info dialog
 * with the item's MoreDescription. Setup finds the item the same three ways as the buy button: the
 * "more" attribute, a market-item parent, or this button's name cut before ".more".
 */
using UnityEngine;
using Alvonor.Core;

/// <summary>
/// button which bonds with template_uimarkettabitem ( it shows description if item we want to buy need improvment)
/// </summary>
public class TemplateUiMarketTabItemMore : TemplateUiButton
{
    private TemplateUiMarketTabItem item;
    
    public override void OnSetup(UTXmlParser.Tag tag)
    {
		base.OnSetup(tag);
        UTXmlParser.Attribute moreAttr = base.Tag.FindAttribute("more");
        if (moreAttr != null)
        {
            this.item = TemplateRoot.Instance.FindTemplate<TemplateUiMarketTabItem>(moreAttr.Value);
        }
        else
        {
            if (this.Parent is TemplateUiMarketTabItem)
            {
                this.item = (TemplateUiMarketTabItem)this.Parent;
            }
            else
            {
                // The search ignores case, but Remove cuts the original name at that index; for
                // example, "Shop.Hat.More" gives "Shop.Hat".
                int idx = this.name.ToLower().IndexOf(".more");

                // Zero or not found means no item name comes before the suffix, so setup only logs
                // an error.
                if (idx > 0)
                {
                    string marketTabName = this.name.Remove(idx);

                    TemplateUiMarketTabItem tempMarketTabItem =
                        TemplateRoot.Instance.FindTemplate<TemplateUiMarketTabItem>(marketTabName);

                    if (tempMarketTabItem != null)
                    {
                        this.item = tempMarketTabItem;
                    }
                    else
                    {
                        XLog.OutError(" itemMore doesn't control anything " + this.name + " can't find item");
                    }
                }
                else
                {
                    XLog.OutError(" itemMore doesn't control anything " + this.name);
                }
            }
        }    
        
    }

    protected override void ActionOnPress()
    {
		this.item.Store.ShowDialogMore(this ,this.item.MoreDescription);
     
    }
    
}
