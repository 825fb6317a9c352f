/*
 * Behaves exactly like TemplateUiMenu, under a separate type name.
 */
using UnityEngine;

public class TemplateUiDialog : TemplateUiMenu
{
}
