/*
 * Puts a sprite on the object's Image component and lets callers swap that sprite or toggle its
 * visibility later. The sprite path comes from the tag's localized attribute when it is present,
 * and otherwise from the "sprite" attribute.
 */
using UnityEngine;
using UnityEngine.UI;
using Alvonor.Core;

/// <summary>
/// Invoke image asset by name as sprite and provide control of invoked sprite
/// </summary>
public class TemplateUiImage : TemplateBase, ILocalized
{
    #region private fields
    private Image mImage;

    #endregion

    #region ILocalized

    public string DefaultTag 
    { 
        get; 
        set; 
    }

    public string LocalizedTag
    {
        get;
        set; 
    }

    #endregion

    #region base
    public override void OnSetup(UTXmlParser.Tag tag)
    {
        DefaultTag = "sprite";
        LocalizedTag = UtLocalization.GetLocalizedTag(this);

        XLog.Out("IT IS START OF TemplateImage __________");

        mImage = gameObject.GetComponent<Image>();
        var path = tag.FindAttribute(LocalizedTag);
        // If neither attribute exists, the Image keeps whatever sprite it already has, and no
        // error is logged.
        if (path == null) path = tag.FindAttribute(DefaultTag);

        if(path != null)
        {

            Sprite sprite = UTLoader.Load<Sprite>(path.Value);
            if(sprite != null)
            {
                mImage.sprite = sprite;
            }
            else
            {
                XLog.OutError(string.Format("TemplateImage - couldn't load sprite '{0}' via template '{1}'",path.Value,name));
            }
        }
    }
    #endregion

    #region public functions

    public void SetSprite(Sprite sprite)
    {
        // SetSprite and Visible do nothing when the object had no Image component at setup.
        if (mImage != null)
        {
            mImage.sprite = sprite;
        }
    }

    public void Visible(bool vis)
    {
        if (mImage != null)
        {
            mImage.enabled = vis;
        }
    }
    #endregion
}
