using System;

/// <summary>
/// Market: the in-app store as the game sees it. LoadWindowController waits on its purchase
/// events. Buying itself belongs to the market's own job and is not written here.
/// </summary>
public class TemplateMarket : TemplateBase
{
    public event EventHandler OnPurchaseFailed;
    public event EventHandler OnPurchaseSuccess;
}
