/*
 * Maps a Unity Toggle onto a parameter whose value may be a float, integer, boolean or string.
 * mParameterTrue and mParameterFalse hold the values that on and off stand for; they are rebuilt
 * from the bound parameter in OnSetup and from each new value in SetValue. A click goes through
 * UIToggleValueChanged, which stores the matching value, runs the onenabled or ondisabled
 * expression and raises OnChange. A value set from code goes through SetValue, which moves the
 * toggle. The "inverted" attribute swaps which state counts as on in both directions.
 */
using System;

using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using Alvonor.Core;

public class TemplateUiToggle : TemplateBase, IParameter {
    private Toggle mToggle = null;
    private IBinding mBinding = null;
    /// <summary>
    /// Becomes true only when the "inverted" attribute equals "true" ignoring case; any other text
    /// leaves it false.
    /// </summary>
    private bool mInverted = false;
    private IExpression mOnEnabled = null;
    private IExpression mOnDisabled = null;
    private ParameterBase mParameter = new ParameterBase();
    private ParameterBase mParameterTrue = new ParameterBase() { Value = true };
    private ParameterBase mParameterFalse = new ParameterBase() { Value = false};

    public event OnChangeParameterEvent OnChange;

    public TemplateUiToggle() {
    }

    public override void OnSetup(UTXmlParser.Tag tag) {
        XLog.Out("IT IS START OF TemplateUiToggle __________");
        mToggle = gameObject.GetComponent<Toggle>();
        mToggle.onValueChanged.AddListener(UIToggleValueChanged);
        mParameter.Name = name;
        var invertedAttribute = tag.FindAttribute("inverted");
        if (invertedAttribute != null) {
            mInverted = invertedAttribute.Value.Equals("true", StringComparison.OrdinalIgnoreCase);
        }
        var onEnabledAttribute = tag.FindAttribute("onenabled");
        if (onEnabledAttribute != null) {
            mOnEnabled = Expression.Create(this, onEnabledAttribute.Value);
        } else {
            // An expression is created even without an attribute, so UIToggleValueChanged calls
            // Execute on both fields without null checks.
            mOnEnabled = Expression.Create(this);
        }
        var onDisabledAttribute = tag.FindAttribute("ondisabled");
        if (onDisabledAttribute != null) {
            mOnDisabled = Expression.Create(this, onDisabledAttribute.Value);
        } else {
            mOnDisabled = Expression.Create(this);
        }
        var parameterAttribute = tag.FindAttribute("parameter");
        if (parameterAttribute != null) {
            var target = this.ResolveTemplate<TemplateUtParameter>(parameterAttribute.Value);
            // The on value is the target's own value when that counts as true, otherwise 1f, 1,
            // true or a single space for its type; the off value is the type's zero, false or an
            // empty string.
            mParameterTrue.Value = CreateTrueValue(target);
            mParameterFalse.Value = CreateFalseValue(target);
            mBinding = new BindingAuto(target, this);
            mBinding.ApplyPrimary();
        }
        // Runs the handler once with the toggle's current state, so the parameter, the matching
        // expression and OnChange listeners reflect the initial state before any click.
        UIToggleValueChanged(mToggle.isOn);
    }

    public string Name { get { return mParameter.Name; } }
    public object Value { get { return mParameter.Value; } 
        set {
            SetValue(value);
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

    private void UIToggleValueChanged(bool value) {
        if (mInverted) {
            // Inverted example: checking the box stores mParameterFalse, such as 0 for an integer
            // parameter, and runs the ondisabled expression.
            mParameter.Value = value ? mParameterFalse.Value : mParameterTrue.Value;
        } else {
            mParameter.Value = value ? mParameterTrue.Value : mParameterFalse.Value;
        }
        if (mInverted) {
            if (value) mOnDisabled.Execute();
            else mOnEnabled.Execute();
        } else {
            if (value) mOnEnabled.Execute();
            else mOnDisabled.Execute();
        }
        SentOnChange();
    }

    /// <summary>
    /// Counts nonzero numbers, true and non-empty strings as true. The flags are checked float,
    /// integer, boolean, then string, so the first one set decides.
    /// </summary>
    private bool IsParameterTrue(IParameter parameter) {
        if (parameter.IsFloat) return parameter.ValueAsFloat != 0f;
        if (parameter.IsInteger) return parameter.ValueAsInteger != 0;
        if (parameter.IsBoolean) return parameter.ValueAsBoolean;
        if (parameter.IsString) return !string.IsNullOrEmpty(parameter.ValueAsString);
        return false;
    }

    private object CreateTrueValue(IParameter parameter) {
        // Keeping an existing true value lets off-then-on restore it: integer 5 stays 5 rather
        // than becoming 1.
        if (IsParameterTrue(parameter)) return parameter.Value;
        if (parameter.IsFloat) return 1f;
        if (parameter.IsInteger) return 1;
        if (parameter.IsBoolean) return true;
        // A single space is the shortest string that IsParameterTrue counts as true.
        if (parameter.IsString) return " ";
        return true;
    }

    private object CreateFalseValue(IParameter parameter) {
        if (parameter.IsFloat) return 0f;
        if (parameter.IsInteger) return 0;
        if (parameter.IsBoolean) return false;
        if (parameter.IsString) return string.Empty;
        return false;
    }

    private void SetValue(object value) {
        // An equal value returns before any side effect, so repeated assignments raise no
        // OnChange.
        if (mParameter.Equals(value)) return;
        mParameter.Value = value;
        mParameterTrue.Value = CreateTrueValue(mParameter);
        mParameterFalse.Value = CreateFalseValue(mParameter);
        // Setting isOn fires onValueChanged when the state changes, so UIToggleValueChanged stores
        // the rebuilt on or off value and runs its expression before OnChange is raised below.
        mToggle.isOn = mInverted ? !IsParameterTrue(mParameter) : IsParameterTrue(mParameter);
        SentOnChange();
    }
}
