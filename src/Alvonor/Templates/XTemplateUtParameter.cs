/*
 * Holds one value kept inside an optional Min..Max range and raises OnChange when the stored value
 * really changes. Value, Min and Max each live in their own XParameterBase holder, and their
 * setters route through OnUpdateValue, OnUpdateMin and OnUpdateMax. These setters turn strings
 * into objects with XSerializer first. Changing a bound can push Value back inside the range
 * through the Value setter, so a bound change can also raise OnChange. With a Storage set, OnLoad
 * and OnSave hand this object to XStorage.
 */
namespace Alvonor.Templates
{
    using System;
    using Core;

    [XType("Ut.Parameter")]
    public class XTemplateUtParameter : XTemplateBase, XIParameter
    {
        public event Action<XIParameter> OnChange;

        [XProperty("", true, null)]
        public string Name
        {
            get { return name; }
            set { name = value; }
        }

        [XProperty("", true, null)]
        [XStored(XStoredAct.Keep)]
        public object Value
        {
            get { return mParameterValue.Value; }
            set { OnUpdateValue(value); }
        }

        [XProperty]
        [XStored(XStoredAct.Keep)]
        public object Min
        {
            get { return mParameterMin.Value; }
            set { OnUpdateMin(value); }
        }

        [XProperty]
        [XStored(XStoredAct.Keep)]
        public object Max
        {
            get { return mParameterMax.Value; }
            set { OnUpdateMax(value); }
        }

        [XProperty]
        public XTemplateUtStorage Storage { get; set; }


        private XIParameter mParameterValue = new XParameterBase();
        private XIParameter mParameterMin = new XParameterBase();
        private XIParameter mParameterMax = new XParameterBase();


        /// <summary>
        /// Does nothing unless a Storage template was assigned; XStorage then does the loading.
        /// </summary>
        public override void OnLoad()
        {
            if (Storage != null)
            {
                XStorage.Load(Storage, this);
            }
        }

        public override void OnSave()
        {
            if (Storage != null)
            {
                XStorage.Save(Storage, this);
            }
        }

        /// <summary>
        /// Equality and hashing come from the value holder alone, so Name, Min and Max play no part
        /// in them.
        /// </summary>
        public override bool Equals(object obj)
        {
            return mParameterValue.Equals(obj);
        }

        public override int GetHashCode()
        {
            return mParameterValue.GetHashCode();
        }

        private void OnUpdateValue(object value)
        {
            // Strings are parsed into objects before any compare, so a text value is clamped the
            // same way as the typed value it describes.
            if (value != null && value is string)
            {
                value = XSerializer.Deserialize(value.ToString());
            }

            // A value outside Min..Max is clamped to the bound it crosses.
            if (mParameterMin.Value is IComparable && (mParameterMin.Value as IComparable).CompareTo(value) > 0)
                value = mParameterMin.Value;
            // Example: with Min 0 and Max 10, setting 15 stores 10; a bound that is not
            // IComparable, such as null, does not clamp.
            if (mParameterMax.Value is IComparable && (mParameterMax.Value as IComparable).CompareTo(value) < 0)
                value = mParameterMax.Value;

            // Returning here means setting an equal value, or one clamped to the current value,
            // raises no OnChange.
            if (mParameterValue.Equals(value) == true) return;

            mParameterValue.Value = value;

            // The stored bounds are passed back through their update paths so the new value is
            // checked against them again before listeners are told.
            OnUpdateMin(mParameterMin.Value);
            OnUpdateMax(mParameterMax.Value);

            if (OnChange != null)
                OnChange(this);
        }

        private void OnUpdateMin(object minValue)
        {
            if (minValue != null && minValue is string)
            {
                minValue = XSerializer.Deserialize(minValue.ToString());
            }

            // Skips work when the minimum did not change, which also ends the Min and Value update
            // loop.
            if (mParameterMin.Equals(minValue) == true) return;

            mParameterMin.Value = minValue;

            // When the new minimum equals the current value there is nothing to move.
            if (object.Equals(minValue, Value) == true) return;

            if (!(minValue is IComparable)) return;
            // Example: Value 3 and a new Min of 5 set Value to 5 through the Value setter, which
            // raises OnChange.
            if ((minValue as IComparable).CompareTo(Value) > 0)
            {
                Value = minValue;
            }
        }

        private void OnUpdateMax(object maxValue)
        {
            if (maxValue != null && maxValue is string)
            {
                maxValue = XSerializer.Deserialize(maxValue.ToString());
            }

            // Mirrors OnUpdateMin: skips an unchanged maximum and stores a new one.
            if (mParameterMax.Equals(maxValue) == true) return;

            mParameterMax.Value = maxValue;

            if (object.Equals(maxValue, Value) == true) return;

            if (!(maxValue is IComparable)) return;
            // Example: Value 8 and a new Max of 6 lower Value to 6 through the Value setter.
            if ((maxValue as IComparable).CompareTo(Value) < 0)
            {
                Value = maxValue;
            }
        }
    }
}
