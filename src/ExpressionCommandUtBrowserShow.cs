/*
 * Opens a link named by the first parameter: if a TemplateUtUrl template has that name, its
 * ShowBrowser runs; otherwise the text itself goes to Application.OpenURL. Empty input does
 * nothing, and parameters after the first are ignored.
 */
using System;
using System.Linq;
using static Expression;
using UnityEngine;

public class ExpressionCommandUtBrowserShow : ExpressionCommand
{
    /// <summary>
    /// Overwritten on every run; holds either the found template or the string.
    /// </summary>
    object mUrl;	
	
    protected override void OnExecute(System.Collections.Generic.IEnumerable<IParameter> input, IParameter result)
    {
        if (input.Any())
        {
            String parameterValue = input.First().ValueAsString;

            TemplateUtUrl template = TemplateRoot.Instance.FindTemplate<TemplateUtUrl>(parameterValue);
            if (template != null)
            {
                mUrl = template;
            }
            else
            {
                mUrl = parameterValue;
            }

            if (mUrl is String)
            {
                Application.OpenURL(mUrl as String);
            }
            else if (mUrl is TemplateUtUrl)
            {
                (mUrl as TemplateUtUrl).ShowBrowser();
            }
        }
    }
}
