using UnityEngine;
using Alvonor.Core;

/// <summary>
/// Represent root of application logic tree.
/// All other templates are attached to it as a direct or indirect children 
/// </summary>
public class TemplateRoot : TemplateBase
{
    #region public fields
    /// <summary>
    /// Link to asset configuration file
    /// </summary>
    public TextAsset Configuration;

    #endregion

    #region private fields

    private static TemplateBase mIntance;
    #endregion

    #region MonoBehavior

    /// <summary>
    /// Setup happens in Start so that other components' Awake has already run; the XML is parsed,
    /// then all children are built, then all are set up, then all are started.
    /// </summary>
    void Start()
    {
        byte b = 0x79;
        byte r = 0x4c;
        short result = (short)(b << 8 | r);
        XLog.Out("result = " + result);
        XLog.Out("b == " + (b << 8));
        XLog.Out("Result byte" + (b << 8 | r));

        XLog.Out("IT IS START OF TEMPLATE__________");

        // The instance is published before the tree is built, because children look up siblings
        // through TemplateRoot.Instance during setup.
        mIntance = this;

        var parser = new UTXmlParser.XmlParser();
        parser.Load(Configuration.text);
        BuildChildren(parser.Root);
        
        // Setup runs over every child before any child starts, so cross-references resolved in
        // OnSetup exist by start time.
        SetupChildren();
        StartChildren();
    }
    #endregion

    #region public
    /// <summary>
    /// Provides access to root instance
    /// </summary>
    /// <value>Root instance</value>
    public static TemplateBase Instance { get { return mIntance; } }
    #endregion
}
