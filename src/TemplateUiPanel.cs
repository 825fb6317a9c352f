/*
 * A bare template with no behaviour of its own beyond TemplateBase.
 */
using App42.Integration.Unity;
using UnityEngine;

public class TemplateUiPanel : TemplateBase 
{
}
