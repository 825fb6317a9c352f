/*
 * Builds a list of items from the first table of a data source. OnSetup loads the data from the
 * "url", "file" or "resource" attribute, a later attribute replacing an earlier one, and finds the
 * child TemplateUiTopItem used as a prototype. Each time the object is enabled, earlier clones are
 * destroyed and one clone of the prototype is made per row, placed under the prototype's parent
 * and passed to that row.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using UTXmlParser;
using UnityEngine;
using Alvonor.Core;

public class TemplateUiTop : TemplateUiMenu {
    private string mUrl;
    private string mResource;
    private Data mData;
    private TemplateUiTopItem mPrototypeItem;
    private List<GameObject> mItems = new List<GameObject>();

    public TemplateUiTop() {

    }

    public override void OnSetup(Tag tag) {
        base.OnSetup(tag);
        XLog.Out("IT IS START OF TemplateUiTop __________");
        var urlAttribute = Tag.FindAttribute("url");
        if (urlAttribute != null) mData = Data.GetFromUrl(urlAttribute.Value);
        var fileAttribute = Tag.FindAttribute("file");
        if (fileAttribute != null) mData = Data.GetFromFile(fileAttribute.Value);
        var resourceAttribute = Tag.FindAttribute("resource");
        if (resourceAttribute != null) mData = Data.GetFromResource(resourceAttribute.Value);
        if (mData == null) XLog.OutError("TemplateUiTop - one of the following parameters reqired: url, file, resource!");
        // The prototype is searched among this template's children; when none is found, the code
        // only logs an error.
        mPrototypeItem = this.FindTemplate<TemplateUiTopItem>();
        if (mPrototypeItem == null) XLog.OutError("TemplateUiTop - 'Item' is not defined. Please, create it as a child template of 'Top'!");
    }

    private void OnEnable() {
        ClearGeneratedItems();
        // Only the first table is read, and OnEnable needs mData, so at least one source attribute
        // must be present.
        foreach (var row in mData.Tables.First().Rows) {
            var item = GenerateItem();
            row.Set(item.gameObject);
        }
    }

    private GameObject GenerateItem() {
        if (!mPrototypeItem) {
            XLog.OutError("TemplateUiTop - not possible to generate top, because 'Item' is not defined. Please, create it as a child template of 'Top'.");
            return null;
        }
        var item = GameObject.Instantiate(mPrototypeItem.gameObject);
        // Parent and scale are copied so clones sit beside the prototype in the same layout; the
        // count suffix (0, 1, 2 ...) gives each clone a distinct name.
        item.transform.parent = mPrototypeItem.transform.parent;
        item.transform.localScale = mPrototypeItem.transform.localScale;
        item.name += mItems.Count();
        item.SetActive(true);
        mItems.Add(item);
        return item;
    }

    private void ClearGeneratedItems() {
        // The prototype stays inactive so it never shows as a row, and clones of an inactive
        // object start inactive, which is why each one is activated after instantiation.
        mPrototypeItem.gameObject.SetActive(false);
        foreach (var x in mItems) GameObject.Destroy(x);
        mItems.Clear();
    }
}
