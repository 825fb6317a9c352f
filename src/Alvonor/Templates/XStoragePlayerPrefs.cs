/*
 * Stores key/value pairs in Unity PlayerPrefs behind the XIStorage interface. SetValue writes ints
 * and floats to PlayerPrefs' typed slots, bools and strings as text, and any other value as
 * XSerializer output behind a type tag. GetValue rebuilds a value by probing the int, float and
 * string slots in that order. A write only clears mSaved; PlayerPrefs.Save runs from the pause,
 * quit, destroy and disable callbacks, at most once after each run of writes.
 */
namespace Alvonor.Templates
{
    using Alvonor.Core;
    using UnityEngine;

	[XType("PlayerPrefs")]
	public class XStoragePlayerPrefs : MonoBehaviour, XIStorage
	{
        private const int DEFAULT_INT = -2147483647;
        private const int DEFAULT_FLOAT = -2147483647;
        private const string DEFAULT_STRING = "";
        private const string SERIALIZATION_TAG = "$type=";

        private bool mSaved = false;

        public bool HasKey(string key)
        {
            return PlayerPrefs.HasKey(key);
        }

        public object GetValue(string key)
        {
            // Each typed getter gets a sentinel default, and any other result is taken to mean the
            // key holds that type. An int stored with exactly the sentinel value therefore falls
            // through to the float and string probes.
            var i = PlayerPrefs.GetInt(key, DEFAULT_INT);

            if (i != DEFAULT_INT)
            {
                return i;
            }

            var f = PlayerPrefs.GetFloat(key, DEFAULT_FLOAT);

            if (f != DEFAULT_FLOAT)
            {
                return f;    
            }

            var s = PlayerPrefs.GetString(key, DEFAULT_STRING);

            if (s != DEFAULT_STRING)
            {
                // Bools and strings share the text slot. Any stored string that IsBoolean accepts
                // comes back as a bool, and any string beginning with the tag is deserialized
                // after the tag is cut off.
                if (s.IsBoolean())
                {
                    return s.AsBoolean();
                }

                if (s.StartsWith(SERIALIZATION_TAG))
                {
                    return XSerializer.Deserialize(s.Remove(0, SERIALIZATION_TAG.Length));
                }

                return s;
            }       

            return null;
        }
		
		public void SetValue(string key, object value)
        {
            mSaved = false;

            if (value is int)
            {
                PlayerPrefs.SetInt(key, (int)value);
            }
            else if (value is float)
            {
                PlayerPrefs.SetFloat(key, (float)value);
            }
            else if (value is bool || value is string)
            {
                PlayerPrefs.SetString(key, value.ToString());
            }
            else
            {
                 PlayerPrefs.SetString(key, SERIALIZATION_TAG + XSerializer.Serialize(value));
            }
        }

        /// <summary>
        /// mSaved stops back-to-back callbacks, such as disable followed by destroy, from saving
        /// again when nothing was written in between.
        /// </summary>
        private void Save()
        {
            if (!mSaved)
            {
                PlayerPrefs.Save();
                mSaved = true;
            }
        }

        private void OnApplicationPause(bool pauseStatus)
        {
            Save();
        }

        private void OnApplicationQuit()
        {
            Save();
        }

        private void OnDestroy()
        {
            Save();
        }

        private void OnDisable()
        {
            Save();
        }
	}
}
