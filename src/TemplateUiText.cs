/*
 * Shows a parameter value in a UI Text and exposes it as a named IParameter. OnSetup takes the
 * initial text from the attribute named by UtLocalization, falling back to "text", and assigns it
 * through Value. It then binds to the template named by "parameter". When both attributes exist
 * and the text contains the parameter attribute's value, that substring is replaced with the
 * current value of the parameter template found under the lower-cased name. Setting Value stores
 * the object, shows its ToString and raises OnChange.
 */
using System;
using System.Linq;

using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using Alvonor.Core;

public class TemplateUiText : TemplateBase, ILocalized, IParameter {
    private Text mText = null;
    private IBinding mBinding = null;
    private ParameterBase mParameter = new ParameterBase();

    public event OnChangeParameterEvent OnChange;

    public TemplateUiText() {
    }

    public string DefaultTag { get; set; }
    public string LocalizedTag { get; set; }

    public override void OnSetup(UTXmlParser.Tag tag) {
        DefaultTag = "text";
        LocalizedTag = UtLocalization.GetLocalizedTag(this);
        mText = GetComponent<Text>();
        mParameter.Name = name;
        // The localized attribute wins; "text" is read only when the tag has no attribute under
        // the localized name.
        var valueAttribute = tag.FindAttribute(LocalizedTag);
        if (valueAttribute == null)
            valueAttribute = tag.FindAttribute(DefaultTag);
        var parameterAttribute = tag.FindAttribute("parameter");
        if (valueAttribute != null) {
            // mText must already be cached here, because the Value setter writes straight to it.
            Value = valueAttribute.Value;
        }
        if (parameterAttribute != null) {
            var target = this.ResolveTemplate<TemplateUtParameter>(parameterAttribute.Value);
            mBinding = new BindingAuto(target, this);
            mBinding.ApplyPrimary();
        }
        if (valueAttribute != null && parameterAttribute != null) {
            // Example: text "Score: score" with parameter "score" whose value is 7 displays
            // "Score: 7". Only mText.text changes here, and mParameter keeps whatever value it
            // already held. The match uses the name as written, while the lookup lower-cases it.
            if (valueAttribute.Value.Contains(parameterAttribute.Value.ToString())) {
                mText.text = valueAttribute.Value.Replace(parameterAttribute.Value.ToString(), TemplateRoot.Instance.FindTemplate<TemplateUtParameter>(parameterAttribute.Value.ToLower()).Value.ToString());
            }
        }
    }

    public string Name { get { return mParameter.Name; } }
    public object Value {
        get { return mParameter.Value; }
        set {
            mParameter.Value = value;
            // The label shows the stored value's ToString with no formatting.
            mText.text = mParameter.Value.ToString();
            SentOnChange();
        }
    }

    public bool IsString { get { return mParameter.IsString; } }
    public bool IsInteger { get { return mParameter.IsInteger; } }
    public bool IsFloat { get { return mParameter.IsFloat; } }
    public bool IsBoolean { get { return mParameter.IsBoolean; } }

    public string ValueAsString { get { return mParameter.ValueAsString; } }
    public int ValueAsInteger { get { return mParameter.ValueAsInteger; } }
    public float ValueAsFloat { get { return mParameter.ValueAsFloat; } }
    public bool ValueAsBoolean { get { return mParameter.ValueAsBoolean; } }

    public override bool Equals(object obj) { return mParameter.Equals(obj); }
    public override int GetHashCode() { return mParameter.GetHashCode(); }

    private void SentOnChange() { if (OnChange != null) OnChange(this); }
}
