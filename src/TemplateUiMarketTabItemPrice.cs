using App42.Integration.Unity;
using UnityEngine;

/// <summary>
/// parameter which bonds with parameter of item we want to buy and while decrease this parameter we buy item
/// </summary>
public class TemplateUiMarketTabItemPrice : TemplateUiMarketTabItemParameterView
{

    public bool CheckPrice()
    {
        // The price value must parse as an integer, or the item counts as unaffordable.
        int? check = this.Value.ToString().AsInteger();

		bool condition = check.HasValue && this.Parameter.ValueAsInteger >= check.Value;
        return condition;
    }

    public void Buy()
    {
        // Subtracts the price: a balance of 100 with price 30 leaves 70; a non-integer price
        // throws here.
        this.Parameter.Value =  this.Parameter.ValueAsInteger  -  this.Value.AsInteger().Value;
    }
    
}
