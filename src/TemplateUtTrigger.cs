/*
 * Executes an optional expression from the onstart attribute once, when the template starts, and
 * does nothing without that attribute.
 */
using System;

using UnityEngine;
using UTXmlParser;
using Attribute = UTXmlParser.Attribute;

public class TemplateUtTrigger : TemplateBase
{
    IExpression mOnStart;

    public override void OnSetup(Tag tag)
    {
        Alvonor.Core.XLog.Out("IT IS START OF TemplateUtTrigger __________");

        Attribute attributeOnStart = tag.FindAttribute("onstart");
        if (attributeOnStart != null) {
            // The expression is created during setup but executed only in OnStart.
            mOnStart = Expression.Create(this, attributeOnStart.Value);
        }
    }

    public override void OnStart()
    {
        if (mOnStart != null) {
            mOnStart.Execute();
        }
    }
}
