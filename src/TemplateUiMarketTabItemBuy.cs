/*
 * A buy button that finds the market item it serves during setup and, when pressed, asks that
 * item's store to show the buy dialog for it. The item comes from the "buy" attribute if present.
 * Otherwise it is the parent, if that is a market item, or else the template named by the part of
 * this button's name before ".buy".
 */
using App42.Integration.Unity;
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using System;
using App42.Integration;

using Alvonor.Core;
/// <summary>
/// button buy which bonds with template_uimarkettabitem 
/// </summary>
public class TemplateUiMarketTabItemBuy : TemplateUiButton
{
	TemplateUiMarketTabItem item;
    public override void OnSetup(UTXmlParser.Tag tag)
    {
		base.OnSetup(tag);

		UTXmlParser.Attribute bbuyAttr =base.Tag.FindAttribute("buy");
		if (bbuyAttr!=null)
		{
			this.item = 				 
				TemplateRoot.Instance.FindTemplate<TemplateUiMarketTabItem>(bbuyAttr.Value);
		}
		else
		{
			if (this.Parent is TemplateUiMarketTabItem)
			{
				this.item = (TemplateUiMarketTabItem)this.Parent;
			}
			else
			{
				int idx = this.name.ToLower().IndexOf(".buy");

				// idx must be above zero: a name that starts with ".buy" leaves no item name, so
				// it is only logged.
				if (idx>0)
				{
					string marketTabName =  this.name.Remove(idx);

					TemplateUiMarketTabItem tempMarketTabItem =	 					
						TemplateRoot.Instance.FindTemplate<TemplateUiMarketTabItem>(marketTabName);

					if (tempMarketTabItem!=null)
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
					XLog.OutError(" itemMore doesn't control anything " + this.name ); 
				}
			}
		}     
    }

    protected override void ActionOnPress()
    {
        this.item.Store.ShowDialogBuy(this.item);
    }

}
