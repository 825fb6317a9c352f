/*
 * Holds URLs read from the default, playmarket and gamecenter attributes, each empty when its
 * attribute is absent, and opens one in the system browser.
 */
using System;
using System.Linq;

using UnityEngine;

using UTXmlParser;
using Attribute = UTXmlParser.Attribute;

public class TemplateUtUrl : TemplateBase
{
    String mURLDefault = String.Empty;
    String mURLPlayMarket = String.Empty;
    String mURLGameCenter = String.Empty;

    public override void OnSetup(UTXmlParser.Tag tag)
    {
        Alvonor.Core.XLog.Out("IT IS START OF TemplateUtUrl __________");

        Attribute attributeURLDefault = tag.FindAttribute("default");
        if (attributeURLDefault != null) {
            mURLDefault = attributeURLDefault.Value;
        }

        Attribute attributeURLPlayMarket = tag.FindAttribute("playmarket");
        if (attributeURLPlayMarket != null) {
            mURLPlayMarket = attributeURLPlayMarket.Value;
        }

        Attribute attributeURLGameCenter = tag.FindAttribute("gamecenter");
        if (attributeURLGameCenter != null) {
            mURLGameCenter = attributeURLGameCenter.Value;
        }
    }

    public void ShowBrowser()
    {
        // Any treats the string as a character sequence, so a non-empty playmarket URL always wins
        // and otherwise the default URL opens, even when it is empty.
        if (mURLPlayMarket.Any()) {
            Application.OpenURL(mURLPlayMarket);
        }
        else {
            Application.OpenURL(mURLDefault);
        }
    }
}
