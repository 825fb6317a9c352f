/*
 * Starts the TemplateUtMusic template named by the single parameter; any other parameter count
 * logs an error.
 */
using System;
using System.Linq;
using static Expression;
using Xtension;
using Alvonor.Core;

public class ExpressionCommandUtMusicPlay : ExpressionCommand
{
    /// <summary>
    /// Filled by the first successful lookup; later calls play this template whatever name they
    /// pass.
    /// </summary>
    TemplateUtMusic mTemplateUtMusic;

    protected override void OnExecute(System.Collections.Generic.IEnumerable<IParameter> input, IParameter result)
    {
        Int32 count = input.Count();
        switch (count)
        {
            case 1:
                {
                    PlayMusic(input.ElementAt(0).ValueAsString);
                }
                break;

            default:
                {
                    XLog.OutError(String.Format("ExpressionCommandUtMusicPlay '{0}' has incorrect parameters", name));
                }
                break;
        }
    }

    public void PlayMusic(string playMusicName)
    {
        if (mTemplateUtMusic == null)
        {
            // While nothing is found, each call searches again and logs the missing name.
            mTemplateUtMusic = TemplateRoot.Instance.FindTemplate<TemplateUtMusic>(playMusicName);
        }

        if (mTemplateUtMusic != null)
        {
            // Only Play is called here; the stop command finds its template without a name.
            mTemplateUtMusic.Play();
        }
        else
        {
            XLog.OutError(String.Format("ExpressionCommandUtMusicPlay '{0}' can't find music: {1}", name, playMusicName));
        }
    }
}
