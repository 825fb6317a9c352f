using System.Collections.Generic;

/// <summary>
/// Sends a messge to a control template object.
/// </summary>
public class ExpressionCommandUiMessageCancel : ExpressionCommandUiMessage
{
    protected override void OnExecute(IEnumerable<IParameter> input, IParameter result)
    {
        // Sends "Cancel" and ignores any parameters passed in.
        Message("Cancel");
    }
}
