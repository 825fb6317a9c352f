/*
 * A named value template wraps a ParameterBase, clamps numeric writes to an optional min and max,
 * raises OnChange and mirrors each change into an optional storage template. That storage is keyed
 * by the object's name. OnSetup parses the tag's value, replaces it with a stored value when one
 * exists, and only then reads the bounds, so values set during setup are not clamped. Every write
 * goes through SetValue, which ignores unchanged values, so events and saves happen only on real
 * changes.
 */
using UnityEngine;
using Alvonor.Core;

namespace UTXmlParser
{
	
public delegate void OnChangeParameterEvent(IParameter parameter);

public class TemplateUtParameter : TemplateBase, IParameter
{
    private IStorage mStorage;
    /// <summary>
    /// Null means that side has no bound.
    /// </summary>
    private float? mMin;
    private float? mMax;

    private ParameterBase mParameter = new ParameterBase();
    
    public override void OnSetup(Tag tag)
    {
        Alvonor.Core.XLog.Out("IT IS START OF TemplateUtParameter __________");

        Attribute valueAttribute = Tag.FindAttribute("value");
        if (valueAttribute != null)
        {
            // mStorage is still unset here, so this first value is not saved.
            Value = Parameter.Parse(valueAttribute.Value);
        }
        else
        {
            Value = string.Empty;
        }

        Attribute storageAttribute = Tag.FindAttribute("storage");
        if (storageAttribute != null)
        {
            mStorage = TemplateRoot.Instance.FindTemplate<TemplateUtStorage>(storageAttribute.Value);
            // The key is the object's name, the same one SaveValueToStorage writes under.
            if (mStorage.HasKey(name))
            {
                Value = mStorage.GetValue(name);
            }
        }

        Attribute minAttribute = Tag.FindAttribute("min");
        if (minAttribute != null)
        {
            mMin = minAttribute.Value.AsFloat();
        }
        Attribute maxAttribute = Tag.FindAttribute("max");
        if (maxAttribute != null)
        {
            mMax = maxAttribute.Value.AsFloat();
        }
    }


        /// <summary>
        /// Reloads the stored value through the setter, so OnChange fires if it differs. This does
        /// nothing without storage or when the stored value is null.
        /// </summary>
        public void Reset()
        {
            if (mStorage != null)
            {
                var value = mStorage.GetValue(name);
                if(value != null)
                {
                    Value = value;
                }
            }
        }

        public event OnChangeParameterEvent OnChange;

        public string Name 
	    {    
	        get { return gameObject.name; }
	    }
    
	    public object Value 
	    {
	        get { return mParameter.Value; }
	        set { SetValue(value); }
	    }
    
	    public bool IsString 
	    {    
	        get { return mParameter.IsString; }
	    }
    
	    public bool IsInteger 
	    {    
	        get { return mParameter.IsInteger; }
	    }
    
	    public bool IsFloat 
	    {    
	        get { return mParameter.IsFloat; }
	    }
    
	    public bool IsBoolean 
	    {    
	        get { return mParameter.IsBoolean; }
	    }
    
	    public bool IsLong 
	    {    
	        get { return mParameter.IsLong; }
	    }
    
	    public string ValueAsString 
	    {    
	        get { return mParameter.ValueAsString; }
	    }
    
	    public int ValueAsInteger 
	    {    
	        get { return mParameter.ValueAsInteger; }
	    }
    
	    public float ValueAsFloat 
	    {    
	        get { return mParameter.ValueAsFloat; }
	    }
    
	    public bool ValueAsBoolean 
	    {    
	        get { return mParameter.ValueAsBoolean; }
	    }
    
	    public long ValueAsLong 
	    {    
	        get { return mParameter.ValueAsLong; }
	    }
    
	    /// <summary>
	    /// Equality is handed to the wrapped parameter, so it follows ParameterBase's rules and not
	    /// the identity of the template.
	    /// </summary>
	    public override bool Equals(object obj) 
	    {
	        return mParameter.Equals(obj);
	    }
    
	    public override int GetHashCode() 
	    {
	        return mParameter.GetHashCode();
	    }

	    private void SetValue(object value)
	    {
		    // An unchanged value raises no event and writes nothing to storage.
		    if (mParameter.Equals(value))
		    {
			    return;
		    }

		    if (value is int) 
		    {
			    // The bounds are truncated to int, so with a max of 2.7 the value 3 is stored as
			    // 2. Max is tested before min.
			    if (mMax != null && (int) value >= (int) mMax) 
			    {
				    mParameter.Value = (int) mMax;
			    } 
			    else if (mMin != null && (int) value <= (int) mMin) 
			    {
				    mParameter.Value = (int) mMin;
			    } 
			    else 
			    {
				    mParameter.Value = value;
			    }
		    }
		    else if (value is float)
		    {
			    if (mMax != null && (float) value >= (float) mMax) 
			    {
				    mParameter.Value = (float) mMax;
			    } 
			    else if (mMin != null && (float) value <= (float) mMin) 
			    {
				    mParameter.Value = (float) mMin;
			    } 
			    else 
			    {
				    mParameter.Value = value;
			    }
		    } 
		    else 
		    {
			    // Values that are neither int nor float are stored without any bound check.
			    mParameter.Value = value;
		    }

		    // Listeners are told before the storage write.
		    SentOnChange();
		    SaveValueToStorage();
	    }

        private void SentOnChange()
        {
            if (OnChange != null)
            {
                OnChange(this);
            }
        }

        private void SaveValueToStorage()
        {
            if (mStorage != null)
            {
                mStorage.SetValue(name, Value);
            }
        }
    }
	
}
