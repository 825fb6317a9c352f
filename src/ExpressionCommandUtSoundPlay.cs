/*
 * Plays the TemplateUtSound template named by the single parameter; any other count logs an error.
 */
using System;
using System.Linq;
using static Expression;
using Xtension;
using Alvonor.Core;

public class ExpressionCommandUtSoundPlay : ExpressionCommand
{
    /// <summary>
    /// Set by the first lookup that finds a sound; after that, every run plays it again and the
    /// name passed is ignored.
    /// </summary>
    TemplateUtSound mTemplateUtSound;

    protected override void OnExecute(System.Collections.Generic.IEnumerable<IParameter> input, IParameter result)
    {
        Int32 count = input.Count();

        switch (count)
        {
            case 1:
                {
                    PlaySound(input.ElementAt(0).ValueAsString);
                }
                break;

            default:
                {
                    XLog.OutError(String.Format("ExpressionCommandUtSoundPlay '{0}' has incorrect parameters", name));
                }
                break;
        }
    }

    public void PlaySound(string playSoundName)
    {
        if (mTemplateUtSound == null)
        {
            // If the lookup fails, the field stays null, so the next call searches again and logs
            // the missing name.
            mTemplateUtSound = TemplateRoot.Instance.FindTemplate<TemplateUtSound>(playSoundName);
        }

        if (mTemplateUtSound != null)
        {
            mTemplateUtSound.Play();
        }
        else
        {
            XLog.OutError(String.Format("ExpressionCommandUtSoundPlay '{0}' can't find sound: {1}", name, playSoundName));
        }
    }
}
