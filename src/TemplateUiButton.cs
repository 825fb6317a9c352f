/*
 * Wraps a UI Button so that a press runs a configured action and can then be locked out for a
 * while. Setup hooks OnPress to the button's click. It builds the action from the optional onpress
 * expression, followed by the ActionOnPress hook that subclasses override, and it reads the
 * optional enable and delay attributes.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Alvonor.Core;

public class TemplateUiButton : TemplateBase
{
    #region private fields

    private Button mButton;

    private IExpression mOnPress;

    private Action onPressAction;

    private TimeSpan mDelay;

    private bool mIsPressed = false;
    #endregion
    #region base

    public override void OnSetup(UTXmlParser.Tag tag)
    {

        XLog.Out("IT IS START OF TemplateButton __________");

        mButton = gameObject.GetComponent<Button>();
        

        if (mButton == null)        
            XLog.OutError("TemplateButton - UI component 'Button' is not available on '{0}'", name);
        else
            mButton.onClick.AddListener(OnPress);

        var press = tag.FindAttribute("onpress");

        if (press != null)
        {
			mOnPress = Expression.Create (this,press.Value);
			onPressAction = 
				() => { 
				mOnPress.Execute ();
					ActionOnPress();
					
				};

        }
        else {
			onPressAction = 
				() => { 
					ActionOnPress();
				};

        }

        var enable = tag.FindAttribute("enable");
        if(enable != null && enable.Value.IsBoolean()) gameObject.SetActive(enable.Value.AsBoolean().Value);
        
        var delay = tag.FindAttribute("delay");
        if(delay != null)
        {
            // A delay such as "00:00:02" locks the button for two seconds after each press.
            // Without the attribute, mDelay stays zero and no lock applies.
            if(!TimeSpan.TryParse(delay.Value, out mDelay))
            {
                XLog.OutError("TemplateButton - please specify correct 'delay' attribute");
            }
        }

    }
    #endregion

    #region public functions

    /// <summary>
    /// Press button and execute on press action
    /// </summary>
    protected void OnPress()
    {
        // Presses are ignored while the component is disabled or while the lock from an earlier
        // press is still active.
        if (this.enabled && !mIsPressed)
        {
            onPressAction();
            if (mButton != null && mDelay.Ticks > 0)
            {
                mIsPressed = true;
                Invoke("EnableButtonInvoke", (float)mDelay.TotalSeconds);
            }
        }
    }

    private void EnableButtonInvoke()
    {
        if (mButton != null)
        {
            mIsPressed = false;
        }
    }

    public void SetOnPressExpression(UTXmlParser.Attribute execute) 
	{
		onPressAction = 
				() => { 
					// The expression is created anew from the attribute's value on every press,
					// and it still runs before the subclass hook.
					Expression.Create (this,execute.Value).Execute();
					ActionOnPress();
				};	
    }

    protected virtual void ActionOnPress() 
	{
    }

    public void SetInterActive(bool interactable)
    {
        if (mButton != null) mButton.interactable = interactable;
    }
    #endregion
}
