/*
 * Runs the onPress subscribers on each press. The empty default avoids calling null.
 */
using System;

public class TemplateUiMarketBuyDialogCancel : TemplateUiButton
{
    public Action onPress = () => { };

    protected override void ActionOnPress()
    {
        base.ActionOnPress();
        onPress();
    }
}
