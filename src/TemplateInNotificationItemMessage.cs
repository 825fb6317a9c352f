/*
 * Holds one notification text and its hash, both read from its tag.
 */
using System;
using UnityEngine;
using UTXmlParser;
using Attribute = UTXmlParser.Attribute;

public class TemplateInNotificationItemMessage : TemplateBase, ILocalized
{
    public string Message { get; private set; }

    public string Hash { get; private set; }

    public string DefaultTag { get; set; }

    public string LocalizedTag { get; set; }

    public override void OnSetup(Tag tag)
    {
        DefaultTag = "text";
        LocalizedTag = UtLocalization.GetLocalizedTag(this);

        // Tries the localized attribute first, then the default text attribute, then a fixed
        // fallback string.
        Attribute messageAttr = tag.FindAttribute(LocalizedTag);

        if (messageAttr == null)
        {
            messageAttr = tag.FindAttribute(DefaultTag);
        }

        if (messageAttr != null)
        {
            Message = messageAttr.Value;
        }
        else
        {
            Message = "Go play Puxers!";
        }

        Attribute hashAttr = tag.FindAttribute("hash");
        if (hashAttr != null)
        {
            Hash = hashAttr.Value;
        }
        else
        {
            // Without a hash attribute, Hash stays null and only an error is logged.
            Debug.LogError("Enter hash: " + name);
        }
    }
}
