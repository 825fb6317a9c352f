using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using Alvonor.Core;

/// <summary>
/// Template with no setup of its own; it only logs when started.
/// </summary>
public class TemplateUiSprite : TemplateBase {

    // Use this for initialization
    void Start () {
        XLog.Out("IT IS START OF TemplateUiSprite __________");
    }
	
    // Update is called once per frame
    void Update () {
	    
    }

}
