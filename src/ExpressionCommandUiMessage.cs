using System.Collections.Generic;
using System.Linq;

/// <summary>
/// Sends messges to a control template object.
/// </summary>
public class ExpressionCommandUiMessage : ExpressionCommand
{
    /// <summary>
    /// The resolved menu is cached for the life of this component.
    /// </summary>
    TemplateUiMenu mCurrentMenu;

    protected override void OnExecute(IEnumerable<IParameter> input, IParameter result)
    {
        var countInput = input.Count();
        if (countInput != 1)
        {
            Alvonor.Core.XLog.OutError(string.Format("ExpressionCommandUiMessage '{0}' has incorrect parameters", name));
            return;
        }

        Message(input.First().ValueAsString);
    }

    /// <summary>
    /// Message the specified event to a control template object.
    /// </summary>
    public void Message(string message)
    {
        if (mCurrentMenu == null)
        {
            // Requires a TemplateBase on this object; the menu is resolved from it and not looked
            // up by name.
            mCurrentMenu = gameObject.GetComponent<TemplateBase>().ResolveTemplate<TemplateUiMenu>();
        }

        // DontRequireReceiver lets a message with no matching method pass without an error.
        mCurrentMenu.gameObject.SendMessage(message, UnityEngine.SendMessageOptions.DontRequireReceiver);
    }
}
