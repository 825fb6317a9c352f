/*
 * Wraps a Unity Slider as a named parameter. OnSetup caches the Slider and subscribes to its value
 * changes. When a "parameter" attribute is present, it binds this template to that parameter
 * template and applies the binding's primary direction. Moving the slider writes the new float
 * back through Value, which stores it, pushes it to the slider and raises OnChange.
 */
using System;

using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using Alvonor.Core;

public class TemplateUiSlider : TemplateBase, IParameter {
    private Slider mSlider = null;
    private IBinding mBinding = null;
    /// <summary>
    /// Holds the name and current value; every IParameter member reads through it, and equality and
    /// hashing are delegated to it.
    /// </summary>
    private ParameterBase mParameter = new ParameterBase();

    public event OnChangeParameterEvent OnChange;

    public TemplateUiSlider() {

    }

    public override void OnSetup(UTXmlParser.Tag tag) {
        XLog.Out("IT IS START OF TemplateUiSlider __________");
        mSlider = gameObject.GetComponent<Slider>();
        mSlider.onValueChanged.AddListener(UISliderValueChanged);
        mParameter.Name = name;
        var parameterAttribute = tag.FindAttribute("parameter");
        if (parameterAttribute != null) {
            var target = this.ResolveTemplate<TemplateUtParameter>(parameterAttribute.Value);
            mBinding = new BindingAuto(target, this);
            mBinding.ApplyPrimary();
        }
    }

    public string Name { get { return mParameter.Name; } }
    public object Value { get { return mParameter.Value; }         
        set {
            mParameter.Value = value;
            // Assigning the slider fires onValueChanged when the float differs, which re-enters
            // this setter once; the inner pass finds the slider already at that value, so the
            // re-entry stops there.
            mSlider.value = mParameter.ValueAsFloat;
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

    private void SentOnChange() { if (OnChange != null) OnChange(this); }

    public override bool Equals(object obj) { return mParameter.Equals(obj); }
    public override int GetHashCode() { return mParameter.GetHashCode(); }

    /// <summary>
    /// The slider passes the new float, but the handler rereads mSlider.value; routing it through
    /// Value keeps the stored parameter and OnChange listeners in step with the control.
    /// </summary>
    private void UISliderValueChanged(float value) { 
        Value = mSlider.value; 
    }
}
