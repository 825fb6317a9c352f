/*
 * Tests whether the bound parameter meets the required value from the "value" attribute, choosing
 * the test by the parameter's type. Booleans and strings must match exactly. Integers and floats
 * pass when the parameter is at least the required value. Any other type, or a value that does not
 * parse, fails.
 */
using App42.Integration.Unity;
using UnityEngine;
using System.Collections.Generic;
/// <summary>
/// parameter which define , can buy item or not, if it does not it it will shows description 
/// </summary>
public class TemplateUiMarketTabItemDependency : TemplateUiMarketTabItemParameterView
    
{
    
    public bool CheckDependency()
    {
        if (this.Parameter.IsBoolean)
        {
            bool val = this.Parameter.ValueAsBoolean;

            bool? result = this.Value.ToString().AsBoolean();

            // HasValue guards the unparsed case, where GetValueOrDefault returns false and would
            // otherwise match a parameter that is false.
            if (val == result.GetValueOrDefault() && result.HasValue)
            {
                return true;
            }
 
            return false;
        }
        else
        if (this.Parameter.IsInteger)
        {
            
            int? result = this.Value.ToString().AsInteger();

            // Example: value "5" passes for 5 or 7 and fails for 4.
            if (result.HasValue && this.Parameter.ValueAsInteger >= result.Value)
            {
                 
                return true;
            }
            return false;
        }
        else
        if (this.Parameter.IsFloat)
        {
            float? result = this.Value.ToString().AsFloat();

            if (result.HasValue && this.Parameter.ValueAsFloat >= result.Value)
            {
                
                return true;
            }
            return false;
            
 
        }
        else
        if (this.Parameter.IsString)
        {
            if (this.Parameter.ValueAsString.CompareTo(this.Value.ToString()) == 0)
            {
                return true;
            }
           
            return false;
        }
        return false;
    }
    
    
}
