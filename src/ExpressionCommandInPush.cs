/*
 * Script command that pushes a notification through TemplateInPushNotification. The template is
 * resolved during OnParse, which logs a configuration error if it is missing. OnExecute accepts
 * either a text alone or a text plus a delay, and routes each form to the matching
 * SendNotification overload.
 */
using static Expression;
using System.Linq;
using UnityEngine;
using Alvonor.Core;


public class ExpressionCommandInPush : ExpressionCommand
{
    
    public ExpressionCommandInPush()
    {
    }

    private TemplateInPushNotification mInPushNotification;

    protected override void OnParse(Expression.Interpreter interpreter)
    {
        base.OnParse(interpreter);
        mInPushNotification = TemplateRoot.Instance.FindTemplate<TemplateInPushNotification>();
        if (mInPushNotification == null)
        {
            XLog.OutError("Please add TemplateInPushNotification to your <config>.xml file");
        }
    }

    protected override void OnExecute(System.Collections.Generic.IEnumerable<IParameter> input, IParameter result)
    {
        switch (input.Count())
        {
            case 1:
                // The text comes from Value.ToString() rather than ValueAsString, so the raw value
                // is turned into text by its own ToString.
                SendNotification(input.ElementAt<IParameter>(0).Value.ToString());
                break;
            case 2:
                // The second argument is read as a float and passed through as the delay.
                SendNotification(input.ElementAt<IParameter>(0).Value.ToString(), input.ElementAt<IParameter>(1).ValueAsFloat);
                break;
            default:
                // Any other count, including zero, only logs an error and sends nothing.
                XLog.OutError("ExpressionCommandInPNSendNotification has wrong number of parameters ");
                break;
        }
    }

    private void SendNotification(string text)
    {
        mInPushNotification.PushNotification(text);
    }

    private void SendNotification(string text, float delay)
    {
        mInPushNotification.PushNotification(text, delay);
    }
}
