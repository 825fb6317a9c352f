using UnityEngine;
using Alvonor.Core;

/// <summary>
/// Advertiser template for Android.
/// </summary>
public class TemplateAdvertiserAndroid : TemplateBase
{
	public NativeXAndroid NativeXAndroid { get; private set; }

	/// <summary>
	/// Event called when setting up advertiser template
	/// </summary>
	/// <param name="tag">Tag.</param>
	public override void OnSetup(UTXmlParser.Tag tag)
	{
		XLog.Out("IT IS START OF TemplateAdvertiserAndroid __________");

		int applicationId = 0;
		string publisherName = string.Empty;

		var iApplicationId = tag.FindAttribute("applicationid");
		
		if (iApplicationId != null)
		{
			// A non-numeric applicationid makes AsInteger return no value, and reading Value then
			// throws.
			applicationId = iApplicationId.Value.AsInteger().Value;
		}

		var iPublisherName = tag.FindAttribute("publishername");
		
		if (iPublisherName != null)
		{
			publisherName = iPublisherName.Value;
		}
		NativeXAndroid = new NativeXAndroid(applicationId, publisherName);
	}
}
