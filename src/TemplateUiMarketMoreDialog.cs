/*
 * Runs an information dialog in the market that shows text and an optional image. Setup finds the
 * info text and close button by the info and close attributes, or else by this template's name
 * plus ".info" or ".close". It looks up an image only when an image attribute names one. It then
 * hands itself to the close button, so a press there calls Close. Open and Close read the store's
 * show and hide clips, so SetStore must come first.
 */
using UnityEngine;
using Alvonor.Core;

public class TemplateUiMarketMoreDialog : TemplateBase
{

    private TemplateUiText mInfo;

    private TemplateUiMarketMoreDialogClose mClose;

    private TemplateUiImage mImage;

    private TemplateInMarket store;

    private bool isOpen;

    public TemplateInMarket Store
    {
        get
        {
            return store;
        }
    }

    public bool IsOpen
    {
        get
        {
            return isOpen;
        }
    }

    public void SetStore(TemplateInMarket setStore) {
        store = setStore;
    }

    public override void OnSetup(UTXmlParser.Tag tag)
    {
        var text = tag.FindAttribute("info");
        if (text != null)
        {
            mInfo = TemplateRoot.Instance.
                FindTemplate<TemplateUiText>(text.Value);
        }
        else
        {
            mInfo = TemplateRoot.Instance.
                FindTemplate<TemplateUiText>(name + ".info");
        }

        if (mInfo == null)
            XLog.OutError("info dialog doesn't init " + name);

        var close = tag.FindAttribute("close");
        if (close != null)
        {
            mClose = TemplateRoot.Instance.
                FindTemplate<TemplateUiMarketMoreDialogClose>(close.Value);
        }
        else
        {
            mClose = TemplateRoot.Instance.
                FindTemplate<TemplateUiMarketMoreDialogClose>(name + ".close");
        }

        var image = tag.FindAttribute("image");
        if(image != null) 
        {
            // The image has no name-based fallback. Without this attribute, mImage stays null and
            // both SetSprite and HideSprite do nothing.
            mImage = TemplateRoot.Instance.
                FindTemplate<TemplateUiImage>(image.Value);

        }

        if (mClose == null)
            XLog.OutError("close button doesn't init " + name);

        mClose.SetDialog(this);
    }

    public void SetText(string text)
    {
        if (mInfo != null)
        {
            if (text == null)
            {
                // Null text clears the field, so text from an earlier opening does not stay on
                // screen.
                mInfo.Value = string.Empty;
            }
            else {
                mInfo.Value = text;
            }
        }
    }

    public void HideSprite() 
    {
        if (mImage != null) 
        {
            mImage.Visible(false);
        }
    }

    public void SetSprite (Sprite sprite)
    {
        if (mImage != null) 
        {
            mImage.SetSprite(sprite);
            // Setting a sprite also shows the image again, undoing an earlier HideSprite.
            mImage.Visible(true);
        }
    }

    public void Open()
    {
        if (!isOpen)
        {
            if (Store.AnimationShowClip != null)
            {
                UTGameObject.Play(gameObject, Store.AnimationShowClip);
                ShownAfter(Store.AnimationShowClip.length);
            }
            else
            {
                ShownAfter();
            }
            // isOpen guards both directions: Open while open and Close while closed do nothing, so
            // each clip plays once per change of state.
            isOpen = true;
        }
    }

    public void Close()
    {
        if (isOpen)
        {
            if(Store.AnimationHideClip != null)
            {
                UTGameObject.Play(gameObject, Store.AnimationHideClip);
                DisableAfter(Store.AnimationHideClip.length);
            }
            else
            {
                DisableAfter(0.0f);
            }
            isOpen = false;
        }
    }
}
