using System;
using UnityEngine;
using UTXmlParser;
using Attribute = UTXmlParser.Attribute;

/// <summary>
/// In.Social: the player's Twitter link without an SDK. Logging in and out sets the boolean
/// parameter named by "parameter"; a post opens the tweet page ("url", the message appended) in the
/// browser, logging in first.
/// </summary>
public class TemplateInSocial : TemplateBase
{
    private TemplateUtParameter mLoggedIn;

    private string mUrl = string.Empty;

    public override void OnSetup(Tag tag)
    {
        Attribute parameterAttr = tag.FindAttribute("parameter");
        if (parameterAttr != null)
        {
            mLoggedIn = TemplateRoot.Instance.FindTemplate<TemplateUtParameter>(parameterAttr.Value);
        }

        Attribute urlAttr = tag.FindAttribute("url");
        if (urlAttr != null)
        {
            mUrl = urlAttr.Value;
        }
    }

    public bool IsLoggedIn
    {
        get { return mLoggedIn != null && mLoggedIn.ValueAsBoolean; }
    }

    public void LoginTwitter()
    {
        Debug.Log("Twitter: logged in");
        if (mLoggedIn != null)
        {
            mLoggedIn.Value = true;
        }
    }

    public void LogoutTwitter()
    {
        Debug.Log("Twitter: logged out");
        if (mLoggedIn != null)
        {
            mLoggedIn.Value = false;
        }
    }

    public void PostTwitter(string message)
    {
        if (!IsLoggedIn)
        {
            LoginTwitter();
        }

        Application.OpenURL(mUrl + Uri.EscapeDataString(message));
    }
}
