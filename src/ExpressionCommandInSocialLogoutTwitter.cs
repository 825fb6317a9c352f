/*
 * Logs out of Twitter through the social template found at parse time. Any input makes it log an
 * error and return without logging out.
 */
using System.Linq;
using System.Collections.Generic;
using System.ComponentModel;
using static Expression;
using Alvonor.Core;

[Description("#logout_twitter")]
public class ExpressionCommandInSocialLogoutTwitter : ExpressionCommand
{
    #region implemented abstract members of ExpressionBase

    TemplateInSocial mTemplate;
    protected override void OnParse (Interpreter interpreter)
    {
        base.OnParse (interpreter);
        mTemplate = TemplateRoot.Instance.FindTemplate<TemplateInSocial>();
    }

    protected override void OnExecute (IEnumerable<IParameter> input, IParameter result)
    {
        if (input.Count() > 0)
        {
            XLog.OutError("ExpressionCommandInSocialLogoutTwitter has to have zero parameters");
            return;
        }

        Logout();
    }

    void Logout ()
    {
        // A missing social template is skipped without any log.
        if (mTemplate != null)
        {
            mTemplate.LogoutTwitter();
        }
    }
    #endregion
}
