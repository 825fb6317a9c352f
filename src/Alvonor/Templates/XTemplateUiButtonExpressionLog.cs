/*
 * Makes a UI Button pass the expression from the tag's onpress attribute to XExpression.Log on
 * each click. OnSetup hooks the click to OnPress and builds the expression; without the attribute
 * the action stays null and clicks do nothing.
 */
namespace Alvonor.Templates
{
    using Alvonor.Core;
    using UnityEngine;
    using System;
    using UnityEngine.UI;

    [XType("Ui.Button.Expression.Log")]
    public class XTemplateUiButtonExpressionLog : XTemplateBase
    {
        private Button mButton;
        private XIExpression mOnPress;
        private Action onPressAction;

        public override void OnSetup(XParserXml.Tag tag)
        {
            Debug.Log("[TEMPLATE] XTemplateUiButtonXExpressionLog.OnSetup(...) ");

            mButton = gameObject.GetComponent<Button>();

            if (mButton == null)
            {
                Debug.LogErrorFormat("[TEMPLATE] XTemplateUiButtonXExpressionLog - UI component 'Button' is not available on '{0}'", name);
            }
            else
            {
                // The listener is added on every OnSetup call, so the same button gains one
                // listener per call.
                mButton.onClick.AddListener(OnPress);
            }
                 
            XParserXml.Attribute onPress = tag.FindAttribute("onpress");

            if (onPress != null)
            {
                mOnPress = XExpression.Create(this, onPress.Value);
                // The lambda reads mOnPress at click time, not when the lambda is created.
                onPressAction = () => XExpression.Log(mOnPress);
            }
        }

        protected void OnPress()
        {
            if (onPressAction != null)
            {
                onPressAction();
            }
        }
    }
}
