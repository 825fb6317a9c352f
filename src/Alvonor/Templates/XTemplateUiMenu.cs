/*
 * Registers the "Ui.Menu" type with a Group string; dialogs and the options, scores and top menus
 * derive from it.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Alvonor.Core;

namespace Alvonor.Templates
{
	[XType("Ui.Menu")]
	public class XTemplateUiMenu : XTemplateBase
	{
		[XProperty()]
		public string Group { get; set; }
	}
}
