using System;
using System.Collections.Generic;
using System.Linq;
using static Expression;
using Xtension;
using Alvonor.Core;

/// <summary>
/// Asks the template named "moreGames" for the version.
/// </summary>
public class ExpressionCommandUtGetVersion : ExpressionCommand
{
    TemplateUtMoreGames mMoreGames;

    protected override void OnParse(Interpreter interpreter)
    {
        base.OnParse(interpreter);
        // The template is resolved once, at parse time. GetVersion relies on this lookup having
        // found it.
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
        mMoreGames.GetVersion();
    }
}
