/*
 * Template that builds the NativeXiOS configuration from its applicationid and applicationname
 * attributes; TemplateAdvertiserInitialize reads it when starting the SDK.
 */
using UnityEngine;

public class TemplateAdvertiserIos : TemplateBase
{

	public NativeXiOS NativeXiOS { get; private set; }

	public override void OnSetup(UTXmlParser.Tag tag)
	{
        Debug.Log("IT IS START OF TemplateAdvertiserIos __________");

		// Missing attributes leave the id at 0 and the name empty.
		int applicationId = 0;
		string applicationname = string.Empty;
		UTXmlParser.Attribute attributeApplicationId = tag.FindAttribute("applicationid");
		if (attributeApplicationId != null)
		{
			applicationId = attributeApplicationId.Value.AsInteger().Value;
		}
		UTXmlParser.Attribute attributeApplicationName = tag.FindAttribute("applicationname");
		if (attributeApplicationName != null)
		{
			applicationname = attributeApplicationName.Value;
		}
		NativeXiOS = new NativeXiOS(applicationId, applicationname);
	}
}
