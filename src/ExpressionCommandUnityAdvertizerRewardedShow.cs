using System.Collections.Generic;
using System.Linq;

/// <summary>
/// Expression command UnityADS rewarded show.
/// </summary>
public class ExpressionCommandUnityAdvertizerRewardedShow : ExpressionCommand
{
    TemplateUnityADS mUnityADS;

    protected override void OnExecute(IEnumerable<IParameter> input, IParameter result)
    {
        var countInput = input.Count();
        if (countInput != 0)
        {
            // Takes no parameters; any argument aborts with an error.
            Alvonor.Core.XLog.OutError("ExpressionCommandAdvertizerShowBanner - '{0}' has incorrect parameters", name);
            return;
        }

        UnityAdvertizerRewardedShow();
    }

    /// <summary>
    /// Show Advertizer Rewarded
    /// </summary>
    public void UnityAdvertizerRewardedShow()
    {
        // find template if it's null
        if (mUnityADS == null)
        {
            // Looked up by type only; the first match is cached.
            mUnityADS = TemplateRoot.Instance.FindTemplate<TemplateUnityADS>();
        }

        // check if template found
        if (mUnityADS != null)
        {
            // show rewarded advertisement
            mUnityADS.ShowAdvertisementRewarded();
        }
        else
        {
            Alvonor.Core.XLog.OutError("Can't initialize advertisement");
        }
    }
}
