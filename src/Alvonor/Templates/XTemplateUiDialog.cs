/*
 * Registers the "Ui.Dialog" type, adding nothing to XTemplateUiMenu and its Group property.
 */
using UnityEngine;
using Alvonor.Core;

namespace Alvonor.Templates
{
	[XType("Ui.Dialog")]
	public class XTemplateUiDialog : XTemplateUiMenu {
	}
}
