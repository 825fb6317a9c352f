/*
 * A template whose setup only writes a marker line to the log.
 */
using UnityEngine;
using System.Security;
using Alvonor.Core;
using UTXmlParser;

public class TemplateData : TemplateBase
{
    public override void OnSetup(Tag tag)
    {
        XLog.Out("IT IS START OF TemplateData __________");
    }
}
