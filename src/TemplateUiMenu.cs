/*
 * Reads optional scale factors for each aspect ratio from the template tag and applies them to the
 * object's local scale whenever it is enabled. Three ratios are supported, 4:3, 3:2 and 16:10,
 * each with a uniform factor and separate x and y factors. 16:9 and any other screen size leave
 * the scale untouched. A factor of zero, the default when its attribute is absent, means no change
 * for that part.
 */
using App42.Integration.Unity;
using UnityEngine;
using UnityEngine.UI;
using Alvonor.Core;

/// <summary>
/// base class for menu diffrens size, exaple on tablet 4:3 scale it scales it 
/// </summary>
public class TemplateUiMenu : TemplateBase 
{		 
	/// <summary>
	/// Uniform 4:3 factor from "scale43xy"; the x and y fields come from "scale43x" and "scale43y".
	/// </summary>
	private float scale43;
	private float scale43x;
	private float scale43y;
	
	// 3/2 
	private float scale32;
	private float scale32x;
	private float scale32y;
	
	//16:10
	private float scale1610;
	private float scale1610x;
	private float scale1610y;
	
    public override void OnSetup(UTXmlParser.Tag tag)
    {
        base.OnSetup(tag);
	
		// AsFloat().Value is read without a HasValue check, so an attribute that does not parse as
		// a float stops setup with an exception here.
		UTXmlParser.Attribute scale43All =base.Tag.FindAttribute("scale43xy");
		
		if (scale43All!=null)
		{
			this.scale43= scale43All.Value.AsFloat().Value;
		}
		
		
		UTXmlParser.Attribute scale32All =base.Tag.FindAttribute("scale32xy");
		
		if (scale32All!=null)
		{
			this.scale32= scale32All.Value.AsFloat().Value;
		}


		
		UTXmlParser.Attribute scale1610All =base.Tag.FindAttribute("scale1610xy");
		
		if (scale1610All!=null)
		{
			this.scale1610= scale1610All.Value.AsFloat().Value;
		}
		
		
		UTXmlParser.Attribute scale43XAll =base.Tag.FindAttribute("scale43x");
		
		if (scale43XAll!=null)
		{
			this.scale43x= scale43XAll.Value.AsFloat().Value;
		}
		
		
		UTXmlParser.Attribute scale32XAll =base.Tag.FindAttribute("scale32x");
		
		if (scale32XAll!=null)
		{
			this.scale32x= scale32XAll.Value.AsFloat().Value;
		}


		
		UTXmlParser.Attribute scale1610XAll =base.Tag.FindAttribute("scale1610x");
		
		if (scale1610XAll!=null)
		{
			this.scale1610x= scale1610XAll.Value.AsFloat().Value;
		}
		
		
		UTXmlParser.Attribute scale43YAll =base.Tag.FindAttribute("scale43y");
		
		if (scale43YAll!=null)
		{
			this.scale43y= scale43YAll.Value.AsFloat().Value;
		}
		
		
		UTXmlParser.Attribute scale32YAll =base.Tag.FindAttribute("scale32y");
		
		if (scale32YAll!=null)
		{
			this.scale32y= scale32YAll.Value.AsFloat().Value;
		}


		
		UTXmlParser.Attribute scale1610YAll =base.Tag.FindAttribute("scale1610y");
		
		if (scale1610YAll!=null)
		{
			this.scale1610y= scale1610YAll.Value.AsFloat().Value;
		}
    }
    
    void OnEnable ()
    {

		// The ratio comes from UTCoroutine.GetScreenSize, and the scale is set again on every
		// enable, so it follows the current screen each time the menu opens.
		UTCoroutine.ScreenSize screen = UTCoroutine.GetScreenSize(this);

		switch (screen) {

		case UTCoroutine.ScreenSize.Res16to10:
			
			// Only positive factors apply; a negative value is ignored just like zero.
			if (scale1610>0)
				this.gameObject.transform.localScale = Vector3.one * scale1610;

			// The x-only and y-only scales replace their own axis of the uniform scale.
			if (scale1610x>0)
				this.gameObject.transform.localScale = new Vector3(scale1610x,this.gameObject.transform.localScale.y,this.gameObject.transform.localScale.z);
			if (scale1610y>0)
				this.gameObject.transform.localScale = new Vector3(this.gameObject.transform.localScale.x,scale1610y,this.gameObject.transform.localScale.z);

			break;
		// 16:9 has no factors and keeps whatever scale the object already had.
		case UTCoroutine.ScreenSize.Res16to9:
			
			break;	
		 
		case UTCoroutine.ScreenSize.Res3to2:
			
			// Same order as 16:10: the uniform factor first, then x, then y, each replacing one
			// axis of the result.
			if (scale32>0)
				this.gameObject.transform.localScale = Vector3.one * scale32;

			if (scale32x>0)
				this.gameObject.transform.localScale = new Vector3(scale32x,this.gameObject.transform.localScale.y,this.gameObject.transform.localScale.z);
			if (scale32y>0)
				this.gameObject.transform.localScale = new Vector3(this.gameObject.transform.localScale.x,scale32y,this.gameObject.transform.localScale.z);

			break;			

		// Example: scale43xy 0.8 gives (0.8, 0.8, 0.8), and adding scale43y 0.9 gives (0.8, 0.9,
		// 0.8).
		case UTCoroutine.ScreenSize.Res4to3:

			if (scale43>0)
				this.gameObject.transform.localScale = Vector3.one * scale43;

			if (scale43x>0)
				this.gameObject.transform.localScale = new Vector3(scale43x,this.gameObject.transform.localScale.y,this.gameObject.transform.localScale.z);
			if (scale43y>0)
				this.gameObject.transform.localScale = new Vector3(this.gameObject.transform.localScale.x,scale43y,this.gameObject.transform.localScale.z);

			break;	
		}
    }
}
