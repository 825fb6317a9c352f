/*
 * Builds a list of items from data: setup loads an XData source from the url, file or resource
 * attribute and picks the first child field template as a prototype. Each time the menu is
 * enabled, earlier clones are destroyed and one clone of the prototype is made for each row of the
 * first data table, with the row's values set onto it.
 */
using System.Collections.Generic;
using UnityEngine;
using Alvonor.Core;

namespace Alvonor.Templates
{
	[XType("Ui.Menu.Top")]
	public class XTemplateUiMenuTop : XTemplateUiMenu
	{
		private string mUrl;
		private string mResource;
		private XData mData;
		private XTemplateUtField mPrototypeItem;
		private List<GameObject> mItems = new List<GameObject>();

		//Example:
		//<UI.Menu.Top url="X/Top?format=xml">
		//    <Ut.Field expression="Expression.Decimal(10)" />
		//    <Ut.Field expression="Expression.String(11)" />
		//    <Ui.Label bind="{CONVERT({DataBinding.Index(0)})}"/>
		//    <Ui.Label bind="{CONVERT({DataBinding.Index(1)})}"/>
		//</UI.Menu.Top>

		public override void OnSetup(XParserXml.Tag tag)
		{
			XLog.Out("[TEMPLATE] XTemplateUiTop.OnSetup(...) ");

			// initialize data

			XParserXml.Attribute url = Tag.FindAttribute("url");
			// The three attributes are read in order and each found one replaces the previous, so
			// resource wins over file, and file over url.
			if (url != null)
			{
				mData = XData.GetFromUrl(url.Value);
			}

			XParserXml.Attribute file = Tag.FindAttribute("file");
			if (file != null)
			{
				mData = XData.GetFromFile(file.Value);
			}

			XParserXml.Attribute resource = Tag.FindAttribute("resource");
			if (resource != null)
			{
				mData = XData.GetFromResource(resource.Value);
			}

			if (mData == null)
			{
				XLog.OutError("[TEMPLATE] XTemplateUiTop - one of the following parameters reqired: url, file, resource!");
			}

			// find prototype item

			mPrototypeItem = this.FindTemplate<XTemplateUtField>(null);
			if (mPrototypeItem == null)
			{
				XLog.OutError("[TEMPLATE] XTemplateUiTop - 'Item' is not defined. Please, create it as a child template of 'Top'!");
			}
		}

		private void OnEnable()
		{
			ClearGeneratedItems();

			foreach (XData.XRow row in mData.Tables.First().Rows)
			{
				GameObject go = GenerateItem();
				// The row writes its values onto the clone's components.
				row.Set(go.gameObject);
			}
		}

		private GameObject GenerateItem()
		{
			// Unity's bool conversion of the object is false both for null and for a destroyed
			// prototype.
			if (mPrototypeItem == false)
			{
				XLog.OutError("[TEMPLATE] XTemplateUiTop - not possible to generate top, because 'Item' is not defined. Please, create it as a child template of 'Top'.");
				return null;
			}

			GameObject go = Object.Instantiate<GameObject>(mPrototypeItem.gameObject);
			// The clone shares the prototype's parent and local scale; an item named "Item"
			// becomes "Item0", "Item1" and so on by list position.
			go.transform.parent = mPrototypeItem.transform.parent;
			go.transform.localScale = mPrototypeItem.transform.localScale;
			go.name += mItems.Count();
			// Clones are activated because the prototype itself is kept inactive by
			// ClearGeneratedItems.
			go.SetActive(true);
			mItems.Add(go);

			return go;
		}

		private void ClearGeneratedItems()
		{
			// Hiding the prototype keeps it out of the visible list while it still serves as the
			// template.
			mPrototypeItem.gameObject.SetActive(false);

			foreach (GameObject go in mItems)
			{
				Object.Destroy(go);
			}
			mItems.Clear();
		}
	}
}
