/*
 * Shows an advertisement when a script runs this command with no parameters. OnExecute checks the
 * count, and UnityAdvertizerShow looks up the TemplateUnityADS template, keeps it in mUnityADS and
 * calls ShowAdvertisement on it.
 */
using System;
using System.Linq;
using static Expression;
using UnityEngine;
using Xtension;
using Alvonor.Core;

public class ExpressionCommandUnityAdvertizerShow : ExpressionCommand
{
    TemplateUnityADS mUnityADS;

    protected override void OnExecute(System.Collections.Generic.IEnumerable<IParameter> input, IParameter result)
    {
        Int32 count = input.Count();
        switch (count)
        {
            case 0:
                {
                    UnityAdvertizerShow();
                }
                break;

            default:
                {
                    XLog.OutError("ExpressionCommandAdvertizerShowBanner - '{0}' has incorrect parameters", name);
                }
                break;
        }
    }

    public void UnityAdvertizerShow()
    {
        if (mUnityADS == null)
        {
            // No name is passed to the lookup; while it finds nothing, each call searches again
            // and logs an error.
            mUnityADS = TemplateRoot.Instance.FindTemplate<TemplateUnityADS>();
        }

        if (mUnityADS != null)
        {
            mUnityADS.ShowAdvertisement();
        }
        else
        {
            XLog.OutError("Can't initialize advertisement");
        }
    }
}
