/*
 * Runs the expression from the "onexecute" attribute whenever Execute is called; without that
 * attribute Execute does nothing.
 */
using Alvonor.Core;

public class TemplateUtCommand : TemplateBase {
    private IExpression mOnExecute;

    public TemplateUtCommand() {
    }

    public override void OnSetup(UTXmlParser.Tag tag) {
        XLog.Out("IT IS START OF TemplateUtCommand __________");
        var onExecuteAttribute = Tag.FindAttribute("onexecute");
        if (onExecuteAttribute != null) {
            mOnExecute = Expression.Create(this, onExecuteAttribute.Value);
        }
    }

    public void Execute() {
        if (mOnExecute != null) mOnExecute.Execute();
    }
}
