using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

/// <summary>
/// Marker type for the row prototype that TemplateUiTop finds and clones.
/// </summary>
public class TemplateUiTopItem : TemplateBase {
    public TemplateUiTopItem() {

    }

    // Use this for initialization
    void Start () {
	
    }
	
    // Update is called once per frame
    void Update () {
	
    }
}
