/*
 * Loads an XML text asset from Resources and parses it, and Root and Find read from that parser.
 */
using UnityEngine;

public class UTConfigurator
{
    public UTConfigurator() {}

    public UTConfigurator(string fileName)
    {
        Load(fileName);
    }

    private UTXmlParser.XmlParser mXmlParser = new UTXmlParser.XmlParser();

    public  UTXmlParser.Tag Root { get { return mXmlParser.Root; } }

    public void Load(string fileName)
    {
        TextAsset textAsset = (TextAsset)Resources.Load(fileName, typeof(TextAsset));//получаем ресурс из папки
        // The named asset must exist, since its text is read directly.
        mXmlParser.Load(textAsset.text);
    }
    public UTXmlParser.Tag Find(string tag)
    {
        return mXmlParser.FindTag(tag);
    }
}
