using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The market's part of the scene: the shop menu (tabs, an item with its buy and more buttons, the
/// buy and more dialogs), the shop and no-ads buttons, the reward windows that pay for undo, nudge
/// and shuffle by an ad, a share or a purchase (with their offline texts), the two load windows,
/// and the share, Twitter and rate buttons.
/// </summary>
public static partial class Scene
{
    static partial void BuildMarket()
    {
        GameObject canvas = Find("Canvas");

        GameObject main = Find("Menu.Main");
        Button(main, "Button.Shop");
        Button(main, "Button.NoAds").AddComponent<NoADSController>();
        Button(main, "Button.Twitter.Login");
        Button(main, "Button.Twitter.Logout");
        GameObject loose = Find("Menu.Loose");
        Button(loose, "Button.Loose.Undo");
        Button(loose, "Button.Loose.Share");
        Button(loose, "Button.Loose.Tweet");
        GameObject hud = Find("Menu.Hud");
        Button(hud, "Button.Hud.Nudge");
        Button(hud, "Button.Hud.Shuffle");

        GameObject shop = Menu(canvas, "Menu.Market");
        Button(shop, "Button.Market.Tab.Extras");
        Button(shop, "Button.Market.Tab.Bonus");
        GameObject extras = Node(shop, "Market.Tab.Extras");
        GameObject item = Node(extras, "Item.NoAds");
        Text(item, "Item.NoAds.desc");
        Button(item, "Item.NoAds.buy");
        Button(item, "Item.NoAds.more");
        GameObject bonus = Node(shop, "Market.Tab.Bonus");
        Button(bonus, "Button.Market.Offers");
        Button(bonus, "Button.Market.Video");
        Button(shop, "Button.Market.Back");
        GameObject buy = Menu(shop, "Dialog.Market.Buy");
        Text(buy, "Dialog.Market.Buy.info");
        Button(buy, "Dialog.Market.Buy.ok");
        Button(buy, "Dialog.Market.Buy.cancel");
        GameObject more = Menu(shop, "Dialog.Market.More");
        Text(more, "Dialog.Market.More.info");
        Button(more, "Dialog.Market.More.close");

        RewardWindow<UndoInternetConnectionController>(canvas, "Undo", ButtonsRewardType.UndoReward);
        RewardWindow<NudgeInternetConnectionController>(canvas, "Nudge", ButtonsRewardType.NudgeReward);
        RewardWindow<ShuffleInternetConnectionController>(canvas, "Shuffle", ButtonsRewardType.ShuffleReward);
        LoadWindow(canvas, "Load", false);
        LoadWindow(canvas, "LoadPurchase", true);

        GameObject rate = Menu(canvas, "Dialog.Rate");
        Text(rate, "Text.Rate");
        Button(rate, "Button.Rate.Now");
        Button(rate, "Button.Rate.Later");
    }

    /// <summary>
    /// A reward window (Dialog.X): a title, the buttons (ad, share, and for undo a purchase), a close
    /// button, the "no ads" notice that fades in over them, the blocker under it, and the offline text
    /// shown in place of the buttons.
    /// </summary>
    static void RewardWindow<T>(GameObject canvas, string reward, ButtonsRewardType type) where T : InternetConnectionController
    {
        GameObject window = Menu(canvas, "Dialog." + reward);
        var controller = window.AddComponent<T>();
        controller.RewardType = type;
        GameObject title = Text(window, "Text." + reward + ".Title");
        GameObject buttons = Node(window, reward + ".Buttons", typeof(CanvasGroup));
        GameObject ads = Button(buttons, "Button." + reward + ".Ads");
        var adsButton = controller.AdsButton = ads.AddComponent<AdvertisementButtonController>();
        adsButton.RewardType = type;
        adsButton.MyButton = ads.GetComponent<Button>();
        adsButton.triangle = Node(ads, "Image." + reward + ".Ads.Triangle", typeof(Image)).GetComponent<Image>();
        GameObject share = Button(buttons, "Button." + reward + ".Share");
        var shareButton = controller.ShareButton = share.AddComponent<ShareButtonController>();
        shareButton.RewardType = type;
        shareButton.MyButton = share.GetComponent<Button>();
        if (type == ButtonsRewardType.UndoReward)
            Button(buttons, "Button.Undo.Buy");
        GameObject close = Button(window, "Button." + reward + ".Close");
        GameObject noAds = Text(window, "Text." + reward + ".NoAds");
        GameObject blocker = Node(window, "Image." + reward + ".Blocker", typeof(Image));
        blocker.SetActive(false);
        GameObject offline = Text(window, "Text." + reward + ".Offline");
        offline.SetActive(false);

        adsButton.TextMainPhrase = title.AddComponent<CanvasGroup>();
        adsButton.Buttons = buttons.GetComponent<CanvasGroup>();
        adsButton.ButtonClose = close.AddComponent<CanvasGroup>();
        adsButton.TextNoAds = noAds.AddComponent<CanvasGroup>();
        adsButton.TextNoAds.alpha = 0f;
        adsButton.MCollider = blocker.GetComponent<Image>();
        controller.Buttons = buttons;
        controller.DescriptionInternet = offline;
    }

    /// <summary>The window shown while an ad, a share or a purchase is on its way: an image, then a description if it lasts.</summary>
    static void LoadWindow(GameObject canvas, string name, bool forPurchase)
    {
        GameObject window = Menu(canvas, "Dialog." + name);
        var load = window.AddComponent<LoadWindowController>();
        load.IsForPurchase = forPurchase;
        load.Image = Node(window, "Image." + name, typeof(Image));
        load.Description = Text(window, "Text." + name + ".Description");
        load.Description.SetActive(false);
    }
}
