/*
 * Pairs one store from Markets with the API key string set for that store.
 */
using UnityEngine;
using System;

//Model of OpenIAB settings
public class OpenIABKeys
{
    public enum Markets
    {
        AppStore, GooglePlay, YandexStore, SamsungApps, NokiaStore, SlideMe, Appland, Aptoide, AppMall, Amazon
    }

    public Markets Key;
    public String APIKey;
}
