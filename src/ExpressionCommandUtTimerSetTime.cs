/*
 * Calls SetTime on the TemplateUtTimer named by the single parameter; no time value is passed, so
 * the timer decides what is set.
 */
using System;
using System.Linq;
using static Expression;
using Xtension;
using Alvonor.Core;

public class ExpressionCommandUtTimerSetTime : ExpressionCommand
{
    TemplateUtTimer mTemplateUtTimer;

    protected override void OnExecute(System.Collections.Generic.IEnumerable<IParameter> input, IParameter result)
    {
        Int32 count = input.Count();
        switch (count)
        {
            case 1:
                {
                    SetTime(input.ElementAt(0).ValueAsString);
                }
                break;

            default:
                {
                    XLog.OutError(String.Format("ExpressionCommandUtTimerRun '{0}' has incorrect parameters", name));
                }
                break;
        }
    }

    /// <summary>
    /// Here name is the timer name, which hides the command's own name field; the timer found first
    /// is cached and reused on later runs.
    /// </summary>
    public void SetTime(string name)
    {
        if (mTemplateUtTimer == null)
        {
            mTemplateUtTimer = TemplateRoot.Instance.FindTemplate<TemplateUtTimer>(name);
        }

        if (mTemplateUtTimer != null)
        {
            mTemplateUtTimer.SetTime();
        }
        else
        {
            XLog.OutError(String.Format("ExpressionCommandUtTimerRun '{0}' can't find timer.", name));
        }
    }
}
