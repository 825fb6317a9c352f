/*
 * Script command that disables a template by id, either at once or after a named animation. With
 * one argument, any template found is disabled after a zero delay. With two arguments, only a
 * TemplateUiButton is searched for; the clip plays on it and the button is disabled after the
 * clip's length.
 */
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// Expression command ui item hide.
/// </summary>
public class ExpressionCommandUiItemHide : ExpressionCommand {

    protected override void OnExecute(IEnumerable<IParameter> input, IParameter result)
    {
        switch (input.Count())
        {
            case 1:
                HideItem(input.First().ValueAsString);
                break;
            case 2:
                HideItem(input.ElementAt(0).ValueAsString, input.ElementAt(1).ValueAsString);
                break;
            default:
                Alvonor.Core.XLog.OutError(string.Format("ExpressionCommandUiHideItem: has incorrect parameters."));
                break;
        }
    }

    public void HideItem(string id)
    {
        var item = TemplateRoot.Instance.FindTemplate<TemplateBase>(id);

        // If no template matches, nothing happens and nothing is logged.
        if (item != null)
        {
            item.DisableAfter(0f);
        }
    }

    public void HideItem(string id, string animation)
    {
        var item = TemplateRoot.Instance.FindTemplate<TemplateUiButton>(id);

        if (item != null)
        {
            var clip = TemplateUtResource.FindResource(animation).AsAnimation;
            UTGameObject.Play(item.gameObject, clip);
            item.DisableAfter(clip.length);
        }
    }
}
