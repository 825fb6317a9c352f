/*
 * Stores every attribute of its tag as a name-to-value pair; a repeated name keeps its last value,
 * and Pairs exposes the live dictionary.
 */
using System.Collections.Generic;
using Alvonor.Core;

public class TemplateUtField : TemplateBase {
    private Dictionary<string, string> mPairs = new Dictionary<string, string>();

    public TemplateUtField() {

    }

    public override void OnSetup(UTXmlParser.Tag tag) {
        XLog.Out("IT IS START OF TemplateUtField __________");
        foreach (var item in tag.Attributes) {
            mPairs[item.Name] = item.Value;
        }
    }

    public IDictionary<string, string> Pairs { get { return mPairs; } }
}
