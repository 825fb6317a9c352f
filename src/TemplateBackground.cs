/*
 * Makes its object show or hide by opacity. Setup makes sure a CanvasGroup exists, and Show and
 * Hide set its alpha to 1 or 0.
 */
using UnityEngine;
using Alvonor.Core;
using Debug = Alvonor.Core.XLog;

public class TemplateBackground : TemplateBase
{
    private CanvasGroup mCanvasGroup;

    public override void OnSetup(UTXmlParser.Tag tag)
    {

        Debug.Out("IT IS START OF TemplateBackground __________");
        mCanvasGroup = gameObject.GetComponent<CanvasGroup>();
        // Adding the component when it is absent lets Show and Hide work on any object.
        if (mCanvasGroup == null)
            mCanvasGroup = gameObject.AddComponent<CanvasGroup>();
    }

    public void Show()
    {
        mCanvasGroup.alpha = 1;
    }

    public void Hide()
    {
        mCanvasGroup.alpha = 0;
    } 
}
