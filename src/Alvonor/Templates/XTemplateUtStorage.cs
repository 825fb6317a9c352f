/*
 * Combines several storage components into one XIStorage. Source lists storage type names
 * separated by commas; each resolved type is added as a component to this game object. Reads go
 * through the storages in Source order and writes go to every one of them. Any call made while
 * Source is empty first sets it to the default storage.
 */
namespace Alvonor.Templates
{
    using System.Collections.Generic;
    using Core;

    [XType("Ut.Storage")]
    public class XTemplateUtStorage : XTemplateBase, XIStorage
    {
        private const string DEFAULT_STORAGE = "st.local";

        [XProperty]
        public string Source
        {
            get { return mSource; }
            set { SetSource(value); }
        }


        private string mSource;

        private List<XIStorage> mStorages = new List<XIStorage>();


        public bool HasKey(string key)
        {
            // Setting Source here creates the default storage component before the first lookup.
            if (Source.IsNullOrEmpty() == true)
            {
                Source = DEFAULT_STORAGE;
            }

            // True if any storage has the key.
            foreach (var storage in mStorages)
            {
                if (storage.HasKey(key) == true)
                {
                    return true;
                }
            }

            return false;
        }

        public object GetValue(string key)
        {
            if (Source.IsNullOrEmpty() == true)
            {
                Source = DEFAULT_STORAGE;
            }

            // Example: with Source "a,b" a key found in both returns the value from a; a null
            // value counts as not found.
            foreach (var storage in mStorages)
            {
                var value = storage.GetValue(key);
                if (value != null)
                {
                    return value;
                }
            }

            return null;
        }

        public void SetValue(string key, object value)
        {
            if (Source.IsNullOrEmpty() == true)
            {
                Source = DEFAULT_STORAGE;
            }

            // Writes to every storage, so all of them keep the same value.
            foreach (var storage in mStorages)
            {
                storage.SetValue(key, value);
            }
        }


        private void SetSource(string source)
        {
            mSource = source;

            // Each call adds components to the list without clearing it, so setting Source twice
            // keeps the earlier storages too.
            var sources = mSource.Split(',');
            foreach (var storage in sources)
            {
                var type = XReflection.AsType(storage);
                // Names that resolve to no type are logged and skipped, while the other storages
                // are still added.
                if (type != null)
                {
                    var storageComponent = gameObject.AddComponent(type) as XIStorage;
                    mStorages.Add(storageComponent);
                }
                else
                {
                    XLog.OutError("[TEMPLATE] XTemplateUtStorage.SetSource(...) - Storage is not available: '{0}'!", storage);
                }
            }
        }
    }
}
