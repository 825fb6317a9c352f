/*
 * Script command that sends a tag, made of a name and a value, through TemplateInPushNotification.
 * OnParse looks the template up and logs a configuration error at once when it is absent.
 * OnExecute requires exactly two arguments and reads both as strings.
 */
using static Expression;
using System.Linq;
using UnityEngine;
using Alvonor.Core;


public class ExpressionCommandInPNSendTag : ExpressionCommand
{
    
    public ExpressionCommandInPNSendTag()
    {
    }

    private TemplateInPushNotification mInPushNotification;

    protected override void OnParse(Expression.Interpreter interpreter)
    {
        base.OnParse(interpreter);
        mInPushNotification = TemplateRoot.Instance.FindTemplate<TemplateInPushNotification>();
        // The error is only logged: parsing carries on with a null field, and SendTag does not
        // check it again.
        if (mInPushNotification == null)
        {
            XLog.OutError("Please add TemplateInPushNotification to your <config>.xml file");
        }
    }

    protected override void OnExecute(System.Collections.Generic.IEnumerable<IParameter> input, IParameter result)
    {
        if (input.Count() == 2)
        {
            SendTag(input.ElementAt<IParameter>(0).ValueAsString, input.ElementAt<IParameter>(1).ValueAsString);
        }
        else
        {
            XLog.OutError("ExpressionCommandInPNSendNotification has wrong number of parameters ");
        }
    }

    private void SendTag(string tagName, string tagValue)
    {
        mInPushNotification.SendTag(tagName, tagValue);
    }
}
