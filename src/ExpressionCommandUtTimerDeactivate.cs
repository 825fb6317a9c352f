/*
 * Switches off one named activity on a timer: the first of two parameters names the
 * TemplateUtTimer, and the second is the activity passed to SetActivity with false.
 */
using System;
using System.Linq;
using static Expression;
using Xtension;
using Alvonor.Core;

public class ExpressionCommandUtTimerDeactivate : ExpressionCommand
{
    TemplateUtTimer mTemplateUtTimer;

    protected override void OnExecute(System.Collections.Generic.IEnumerable<IParameter> input, IParameter result)
    {
        Int32 count = input.Count();
        switch (count)
        {
            case 2:
                {
                    TimerDeactivate(input.ElementAt(0).ValueAsString, input.ElementAt(1).ValueAsString);
                }
                break;

            default:
                {
                    XLog.OutError(String.Format("ExpressionCommandUtTimerDeactivate '{0}' has incorrect parameters", name));
                }
                break;
        }
    }

    /// <summary>
    /// The name parameter hides the command's own name field, so the error below reports the timer
    /// name.
    /// </summary>
    public void TimerDeactivate(String name, String activityName)
    {
        if (mTemplateUtTimer == null)
        {
            // Cached on the first success; later runs reuse this timer, and only the activity name
            // changes what they do.
            mTemplateUtTimer = TemplateRoot.Instance.FindTemplate<TemplateUtTimer>(name);
        }

        if (mTemplateUtTimer != null)
        {
            mTemplateUtTimer.SetActivity(activityName, false);
        }
        else
        {
            XLog.OutError(String.Format("ExpressionCommandUtTimerDeactivate '{0}' can't find timer.", name));
        }
    }
}
