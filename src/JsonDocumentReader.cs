/*
 * Reads the score out of fetched storage documents into SaveInApp42Template.MainData. Setting
 * JsonDoc, directly or through the constructor, deserializes each document with MiniJSON. It
 * copies the top-level map into strings and parses the "score" entry.
 */
using System.Collections.Generic;
using com.shephertz.app42.paas.sdk.csharp.storage;
using MiniJSON;
using System.Collections;

public class JsonDocumentReader
{
    private IList<Storage.JSONDocument> mJsonDoc;

    public JsonDocumentReader()
    { }

    public JsonDocumentReader(IList<Storage.JSONDocument> json)
    {
        JsonDoc = json;
    }

    public IList<Storage.JSONDocument> JsonDoc
    {
        get { return mJsonDoc; }
        set
        {
            mJsonDoc = value;
            // Each parsed document replaces MainData, so with several documents the last
            // map-shaped one wins. A missing "score" key throws KeyNotFoundException, and a
            // non-integer value throws from int.Parse.
            for (int i = 0; i < mJsonDoc.Count; i++)
            {
                string jsonDoc = mJsonDoc[i].GetJsonDoc();
                object ob = Json.Deserialize(jsonDoc);
                // Documents whose JSON root is not an object, such as an array, are skipped
                // without touching MainData.
                if (typeof(IDictionary).IsAssignableFrom(ob.GetType()))
                {
                    IDictionary dict = (IDictionary)ob;
                    Dictionary<string, string> str_dict = new Dictionary<string,string>();

                    foreach (var key in dict.Keys)
                    {
                        str_dict.Add(key.ToString(), dict[key].ToString());
                    }

                    int score = int.Parse(str_dict["score"]);

                    SetScore( score );
                }
            }
        }
    }

    public void SetScore( int score )
    {
        SaveInApp42Template.MainData = new DataCeaper( score );
    }
}
