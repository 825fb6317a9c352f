/*
 * Runs GetVersion on the TemplateUtMoreGames template named "moreGames" when executed with no
 * parameters; any other count only logs an error.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using static Expression;
using Xtension;
using Alvonor.Core;

public class ExpressionCommandUtGetVersion : ExpressionCommand
{
    TemplateUtMoreGames mMoreGames;

    protected override void OnParse(Interpreter interpreter)
    {
        base.OnParse(interpreter);
        // The template is resolved at parse time; while it is missing, GetVersion looks for it
        // again.
        mMoreGames = TemplateRoot.Instance.FindTemplate<TemplateUtMoreGames>("moreGames");
    }

    protected override void OnExecute(IEnumerable<IParameter> input, IParameter result)
    {
        if (input.Count() == 0)
        {
            GetVersion();
        }
        else
        {
            XLog.OutError("ExpressionCommandUtGetVersion has wrond count of parameters");
        }
    }

    void GetVersion()
    {
        if (mMoreGames == null)
        {
            mMoreGames = TemplateRoot.Instance.FindTemplate<TemplateUtMoreGames>("moreGames");
        }

        if (mMoreGames != null)
        {
            // Any result is up to the template; this command leaves its own result parameter
            // untouched.
            mMoreGames.GetVersion();
        }
        else
        {
            XLog.OutError("ExpressionCommandUtGetVersion can't find template: moreGames");
        }
    }
}
