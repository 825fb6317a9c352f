/*
 * Starts the TemplateUtTimer named by the single parameter by calling its Run method.
 */
using System;
using System.Linq;
using static Expression;
using Xtension;
using Alvonor.Core;

public class ExpressionCommandUtTimerRun : ExpressionCommand
{
    TemplateUtTimer mTemplateUtTimer;

    protected override void OnExecute(System.Collections.Generic.IEnumerable<IParameter> input, IParameter result)
    {
        Int32 count = input.Count();
        switch (count)
        {
            case 1:
                {
                    TimerRun(input.ElementAt(0).ValueAsString);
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
    /// Here name is the timer name and hides the command's own name field, so the error message
    /// shows the timer's name.
    /// </summary>
    public void TimerRun(String name)
    {
        if (mTemplateUtTimer == null)
        {
            // The timer is kept after the first successful lookup, and later runs start it again
            // whatever name is given.
            mTemplateUtTimer = TemplateRoot.Instance.FindTemplate<TemplateUtTimer>(name);
        }

        if (mTemplateUtTimer != null)
        {
            mTemplateUtTimer.Run();
        }
        else
        {
            XLog.OutError(String.Format("ExpressionCommandUtTimerRun '{0}' can't find timer.", name));
        }
    }
}
