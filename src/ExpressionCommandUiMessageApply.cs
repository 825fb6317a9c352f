using System.Collections.Generic;

/// <summary>
/// Sends a messge to a control template object.
/// </summary>
public class ExpressionCommandUiMessageApply : ExpressionCommandUiMessage
{
    protected override void OnExecute(IEnumerable<IParameter> input, IParameter result)
    {
        // Sends "Apply" and ignores any parameters passed in.
        Message("Apply");
    }
}
