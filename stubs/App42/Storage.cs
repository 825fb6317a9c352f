// Stand-in for the App42 cloud SDK's JSON storage (com.shephertz.app42.paas.sdk.csharp.storage):
// documents are kept in the cloud of App42.cs (and its file); a find or update by key and value
// matches the documents whose top-level JSON has that key with that value (a string, or a number or
// literal written as the value's text), and fails with an App42Exception when none does.
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;

namespace com.shephertz.app42.paas.sdk.csharp.storage
{
    public class Storage
    {
        readonly List<JSONDocument> mDocuments;

        internal Storage(IEnumerable<string> documents)
        {
            mDocuments = documents.Select(json => new JSONDocument(json)).ToList();
        }

        public IList<JSONDocument> GetJsonDocList() => mDocuments;

        public class JSONDocument
        {
            readonly string mJson;

            internal JSONDocument(string json)
            {
                mJson = json;
            }

            public string GetJsonDoc() => mJson;
        }
    }

    public class StorageService
    {
        public void InsertJSONDocument(string dbName, string collectionName, string json, App42CallBack callBack) =>
            Cloud.Call("InsertJSONDocument " + json, callBack, () =>
            {
                CheckObject(json);
                Cloud.Documents(dbName, collectionName).Add(json);
                Cloud.Save();
                return new Storage(new[] { json });
            });

        public void FindDocumentByKeyValue(string dbName, string collectionName, string key, string value, App42CallBack callBack) =>
            Cloud.Call("FindDocumentByKeyValue " + key + "=" + value, callBack, () =>
            {
                List<string> documents = Cloud.Documents(dbName, collectionName);
                return new Storage(Matching(documents, key, value).Select(i => documents[i]));
            });

        public void UpdateDocumentByKeyValue(string dbName, string collectionName, string key, string value, string newJsonDoc, App42CallBack callBack) =>
            Cloud.Call("UpdateDocumentByKeyValue " + key + "=" + value + " " + newJsonDoc, callBack, () =>
            {
                List<string> documents = Cloud.Documents(dbName, collectionName);
                List<int> found = Matching(documents, key, value);
                CheckObject(newJsonDoc);
                foreach (int i in found)
                    documents[i] = newJsonDoc;
                Cloud.Save();
                return new Storage(found.Select(i => newJsonDoc));
            });

        static List<int> Matching(List<string> documents, string key, string value)
        {
            List<int> found = Enumerable.Range(0, documents.Count).Where(i => Has(documents[i], key, value)).ToList();
            if (found.Count == 0) throw new App42Exception("Not Found: no document with " + key + " = " + value);
            return found;
        }

        static bool Has(string json, string key, string value)
        {
            using (JsonDocument document = JsonDocument.Parse(json))
            {
                if (!document.RootElement.TryGetProperty(key, out JsonElement element)) return false;
                switch (element.ValueKind)
                {
                    case JsonValueKind.String: return element.GetString() == value;
                    case JsonValueKind.Object:
                    case JsonValueKind.Array: return false;
                    default: return element.GetRawText() == value;
                }
            }
        }

        static void CheckObject(string json)
        {
            try
            {
                using (JsonDocument document = JsonDocument.Parse(json ?? ""))
                    if (document.RootElement.ValueKind == JsonValueKind.Object) return;
            }
            catch (JsonException)
            {
            }
            throw new App42Exception("Bad Request: the document is not a JSON object");
        }
    }
}
