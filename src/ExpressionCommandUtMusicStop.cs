/*
 * Stops music when run with no parameters: it finds a TemplateUtMusic template without giving a
 * name, keeps it in mTemplateUtMusic and calls Stop on it.
 */
using System;
using System.Linq;
using static Expression;
using Xtension;
using Alvonor.Core;

public class ExpressionCommandUtMusicStop : ExpressionCommand
{
    TemplateUtMusic mTemplateUtMusic;

    protected override void OnExecute(System.Collections.Generic.IEnumerable<IParameter> input, IParameter result)
    {
        Int32 count = input.Count();
        switch (count)
        {
            case 0:
                {
                    StopMusic();
                }
                break;

            default:
                {
                    XLog.OutError(String.Format("ExpressionCommandUtMusicPlay '{0}' has incorrect parameters", name));
                }
                break;
        }
    }

    public void StopMusic()
    {
        if (mTemplateUtMusic == null)
        {
            // No name is passed, so FindTemplate decides which music template is stopped, and it
            // need not be the one a play command started.
            mTemplateUtMusic = TemplateRoot.Instance.FindTemplate<TemplateUtMusic>();
        }

        if (mTemplateUtMusic != null)
        {
            mTemplateUtMusic.Stop();
        }
        else
        {
            XLog.OutError(String.Format("ExpressionCommandUtMusicPlay '{0}' can't find any music.", name));
        }
    }
}
