/*
 * Turns command text into typed values and stores them as change-notifying parameters. Parse
 * classifies a string as bool, int, long, float or plain string. ParameterBase holds one such
 * value and raises OnChange on every assignment. ParameterLiteral holds a text template with
 * {name} placeholders, builds a ParameterBase for each placeholder, attaches template bindings
 * found by name, and formats its output from their values. It rebuilds lazily on read after its
 * own text changes and reformats after a child parameter changes; both kinds of change are
 * forwarded through its own OnChange.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Alvonor.Core;

// -----------------------------------------------------------------------------
// Parameter
// -----------------------------------------------------------------------------
 
public static class Parameter
{
    public static object Parse(string parameter)
    {
        // Null or empty input yields string.Empty, so even empty input produces a non-null object.
        object value = string.Empty;
        if (string.IsNullOrEmpty(parameter))
        {
            return value;
        }

        // Order matters: digits that fit an int parse as int, and only longer ones as long.
        if (parameter.IsBoolean())
        {
            value = parameter.AsBoolean();
        }
        else if (parameter.IsInteger() && parameter.AsInteger().HasValue)
        {
            value = parameter.AsInteger();
        }
        else if (ParameterBase.CheckLong(parameter))
        {
            // Reached by text that was not taken as an int. CheckLong accepts only the characters
            // 0-9, so a sign or a decimal point sends the text on to the float check.
            value = ParameterBase.StringToLong(parameter);
        }
        else if (parameter.IsFloat())
        {
            value = parameter.AsFloat();
        }
        else
        {
            // Text that matches no numeric or boolean form stays as the original string.
            value = parameter;
        }

        return value;
    }
}

// -----------------------------------------------------------------------------
// ParameterBase
// -----------------------------------------------------------------------------

public class ParameterBase : IParameter
{
    /// <summary>
    /// The runtime type of this boxed object decides which Is... and ValueAs... members report it.
    /// </summary>
    private object mValue;
    
    public ParameterBase()
    {
        Name = string.Empty;
    }

    public ParameterBase(string name)
    {
        Name = name;
    }

    public ParameterBase(string name, object value)
    {
        Name = name;
        // Goes through the Value setter, so OnChange fires, though no handler can be attached yet
        // during construction.
        Value = value;
    }

    public string Name { get; set; }

    public object Value
    {
        get { return mValue; }
        set {
            mValue = value;
            // Every assignment raises OnChange, even when the new value equals the old one.
            SentOnChange();
        }
    }

    public bool IsString
    {
        get { return mValue is string; }
    }

    public bool IsInteger
    {
        get { return mValue is int; }
    }

    public bool IsFloat
    {
        get { return mValue is float; }
    }

    public bool IsBoolean
    {
        get { return mValue is bool; }
    }

    public bool IsLong
    {
        // A null value throws here.
        get { return CheckLong(mValue.ToString()); }
    }

    public string ValueAsString
    {
        // The accessors never convert: a value of another type reads as the default, so int 5
        // gives ValueAsFloat 0.
        get { return mValue is string ? (string)mValue : string.Empty; }
    }
    
    public int ValueAsInteger
    {
        get { return mValue is int ? (int)mValue : 0; }
    }

    public float ValueAsFloat
    {
        get { return mValue is float ? (float)mValue : 0.0f; }
    }

    public bool ValueAsBoolean
    {
        get { return mValue is bool ? (bool)mValue : false; }
    }

    /// <summary>
    /// Works from the text form, so int 42 and string "42" both give 42L, while -5 gives 0 because
    /// CheckLong rejects the sign.
    /// </summary>
    public long ValueAsLong
    {
        // Digit strings above the long range throw.
        get { return CheckLong(mValue.ToString()) ? ParameterBase.StringToLong(mValue.ToString()) : 0; }
    }

    /// <summary>
    /// Compares only same-kind pairs of bool, int, float or string, whether obj is another
    /// IParameter or a raw value. Mismatched kinds, such as int 1 against float 1f, and any long
    /// value fall through to false.
    /// </summary>
    public override bool Equals(System.Object obj)
    {
        // element is null equals when Value is null and obj is null 
        if (Value == null && obj == null)
        {
            return true;
        }
        if (obj == null)
        {
            return false;
        }

        if (obj is IParameter)
        {
            IParameter param = obj as IParameter;
            if (IsBoolean && param.IsBoolean) return ValueAsBoolean == param.ValueAsBoolean;
            if (IsInteger && param.IsInteger) return ValueAsInteger == param.ValueAsInteger;
            if (IsFloat && param.IsFloat) return ValueAsFloat == param.ValueAsFloat;
            if (IsString && param.IsString) return ValueAsString.Equals(param.ValueAsString, System.StringComparison.InvariantCulture);
        }
        else
        {
            if (IsBoolean && obj is bool) return ValueAsBoolean == (bool)obj;
            if (IsInteger && obj is int) return ValueAsInteger == (int)obj;
            if (IsFloat && obj is float) return ValueAsFloat == (float)obj;
            if (IsString && obj is string) return ValueAsString.Equals((string)obj, System.StringComparison.InvariantCulture);
        }
        return false;
    }

    /// <summary>
    /// Hashes the boxed value and uses 0 for null, in line with the null-equals-null rule in
    /// Equals.
    /// </summary>
    public override int GetHashCode()
    {
        if (Value == null)
        {
            return 0;
        }
        return Value.GetHashCode();
    }
    
    public event OnChangeParameterEvent OnChange;

    /// <summary>
    /// Handlers run synchronously inside the Value setter, before it returns.
    /// </summary>
    private void SentOnChange()
    {
        if (OnChange != null)
        {
            OnChange(this);
        }
    }
    
    /// <summary>
    /// Accepts strings made only of characters with codes 48 to 57 (ASCII 0-9). "123" passes, "12a"
    /// and "-1" fail, and an empty string passes the loop but fails the length check. A null string
    /// throws.
    /// </summary>
    public static bool CheckLong(string longString)
    {
        char[] chars = longString.ToCharArray();
        foreach (char digit in chars)
        {
            if ((byte)digit < (byte)48 || (byte)digit > (byte)57)
            {
                return false;
            }
        }
        return longString.Length > 0;
    }

    /// <summary>
    /// Uses Int64.Parse, so text it rejects throws instead of giving a default.
    /// </summary>
    public static long StringToLong(string longString)
    {
        return Int64.Parse(longString);
    }

}

// -----------------------------------------------------------------------------
// ParameterLiteral
// -----------------------------------------------------------------------------

public class ParameterLiteral : IParameter
{
    private bool mUpdateRequiredFull;   // full reload parameter formula
    private bool mUpdateRequiredBindings;   // change binded parameters

    /// <summary>
    /// Parameters are kept in placeholder order; position i supplies {i} in mOutputValueFormat.
    /// </summary>
    private List<IParameter> mParameters = new List<IParameter>();
    private List<IBinding> mBindings = new List<IBinding>();

    /// <summary>
    /// The input text with each {name} replaced by {index}, ready for string.Format.
    /// </summary>
    private string mOutputValueFormat;
    private string mInputValue;
    /// <summary>
    /// Cached result, which stays null until the first read after a value is set.
    /// </summary>
    private string mOutputValue;

    public string Name { get; set; }

    public object Value
    {
        get { return GetValue(); }
        // Stores the text form; assigning null throws on ToString.
        set { SetValue(value.ToString()); }
    }

    /// <summary>
    /// Always reports string, and the numeric and boolean accessors below return fixed defaults.
    /// </summary>
    public bool IsString
    {
        get { return true; }
    }

    public bool IsInteger
    {
        get { return false; }
    }

    public bool IsFloat
    {
        get { return false; }
    }

    public bool IsBoolean
    {
        get { return false; }
    }

    public string ValueAsString
    {
        get { return GetValue(); }
    }
    
    public int ValueAsInteger
    {
        get { return 0; }
    }

    public float ValueAsFloat
    {
        get { return 0.0f; }
    }

    public bool ValueAsBoolean
    {
        get { return false; }
    }

    public event OnChangeParameterEvent OnChange;

    /// <summary>
    /// Unchanged text returns without an event. Otherwise the rebuild is only flagged, listeners
    /// are told, and the work happens on the next read.
    /// </summary>
    private void SetValue(string value)
    {
        // check not changed
        if (mInputValue == value)
        {
            return;
        }

        // set modifications required
        mUpdateRequiredFull = true;

        // reset
        mInputValue = value;
        // send message to high level object
        if (OnChange != null)
        {
            OnChange(this);
        }
    }

    private string GetValue()
    {
        // update current value
        if (mUpdateRequiredFull)
        {
            // A full rebuild takes priority and also covers any pending child changes.
            UpdateFull();
        }
        else if (mUpdateRequiredBindings)
        {
            // This flag is not cleared here, so every later read reformats until the next full
            // rebuild.
            UpdateBindings();
        }

        // get output value
        return mOutputValue;
    }
    
    /// <summary>
    /// Order matters: old parameters are unsubscribed and bindings disposed before the lists are
    /// cleared, or stale parameters would keep raising changes into this literal.
    /// </summary>
    private void UpdateFull()
    {
        // remove previous binds
        mParameters.ForEach(p => { p.OnChange -= OnParametersChanged; });
        mBindings.ForEach(b => { b.Dispose(); });

        // reset
        mBindings.Clear();
        mParameters.Clear();

        // extract parameters and get format
        mParameters.AddRange(ExtractParameters(mInputValue));
        mOutputValueFormat = FormatParameters(mInputValue);

        //
        // LOAD BIND SCRIPTS TO PARAMETERS
        //

        // search parameter named script
        foreach (IParameter p in mParameters)
        {
            // Each placeholder name is looked up as a TemplateUtParameter; a name with no template
            // stays unbound, and its null value formats as empty text.
            TemplateUtParameter template = TemplateRoot.Instance.FindTemplate<TemplateUtParameter>(p.Name);
            if (template != null)
            {
                mBindings.Add(new BindingAuto(template, p));
            }
        }

        // apply bindings 
        mBindings.ForEach(b => { b.ApplyPrimary(); });

        // set parameters on change events
        mParameters.ForEach(p => { p.OnChange += OnParametersChanged; });

        // output the result
        mOutputValue = string.Format(mOutputValueFormat, mParameters.Select(p => p.Value).ToArray());

        // update flags
        mUpdateRequiredFull = false;
        // Subscription follows ApplyPrimary, so changes made during binding raise no
        // OnParametersChanged. For example, "Hp {hp}" becomes format "Hp {0}", and an hp value of
        // 10 gives "Hp 10".
        mUpdateRequiredBindings = false;
    }

    /// <summary>
    /// Flags only a reformat, since the set of placeholders is unchanged, and forwards the change
    /// to this literal's listeners.
    /// </summary>
    private void OnParametersChanged(IParameter source)
    {
        mUpdateRequiredBindings = true;
        if (OnChange != null)
        {
            OnChange(this);
        }
    }

    /// <summary>
    /// Reuses the existing format and parameter list and rereads only their values.
    /// </summary>
    private void UpdateBindings()
    {
        // output the result
        mOutputValue = string.Format(mOutputValueFormat, mParameters.Select(p => p.Value).ToArray());
    }

    /// <summary>
    /// A token equal to "{" marks a placeholder, and the token after it is taken as the name and
    /// skipped. So "a{x}b{x}" yields two separate parameters, both named x.
    /// </summary>
    private IEnumerable<IParameter> ExtractParameters(string literal)
    {
        List<IParameter> result = new List<IParameter>();

        string[] separated = literal.Separate("{", "}");
        for (int i = 0; i < separated.Count(); i++)
        {
            if (separated[i] == "{")
            {
                result.Add(new ParameterBase() { Name = separated[++i] });
            }
        }
        return result;
    }

    private string FormatParameters(string literal)
    {
        System.Text.StringBuilder format = new System.Text.StringBuilder();

        // Walks the tokens exactly as ExtractParameters does, so the numbers line up with the
        // order of the parameter list.
        int parameterIndex = 0;
        string[] separated = literal.Separate("{", "}");
        for (int i = 0; i < separated.Count(); i++)
        {
            if (separated[i] == "{")
            {
                format.Append(separated[i]);
                // Numbering starts at 0, the index of the parameter's value, and the name is
                // skipped, e.g. "a{x}b{y}" becomes "a{0}b{1}".
                format.Append(parameterIndex++);
                ++i;
            }
            else
            {
                // Every other token, including a closing-brace token, is copied as-is.
                format.Append(separated[i]);
            }
        }
        return format.ToString();
    }

    /// <summary>
    /// The finalizer repeats UpdateFull's teardown, detaching from the child parameters and
    /// disposing the bindings.
    /// </summary>
    ~ParameterLiteral()
    {
        // remove previous binds
        mParameters.ForEach(p => { p.OnChange -= OnParametersChanged; });
        mParameters.Clear();
        mBindings.ForEach(b => { b.Dispose(); });
        mBindings.Clear();
    }
}
