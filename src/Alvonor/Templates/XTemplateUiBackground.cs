/*
 * Registers the "Ui.Background" type with no behavior beyond XTemplateBase.
 */
using UnityEngine;
using Alvonor.Core;

namespace Alvonor.Templates
{
	[XType("Ui.Background")]
	public class XTemplateUiBackground : XTemplateBase
	{
	}
}
