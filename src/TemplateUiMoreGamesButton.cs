/*
 * A next or previous button for the games carousel. Pressing it raises onButtonClick with its
 * "next" flag, which stays false unless the attribute sets it.
 */
using App42.Integration.Unity;
using UnityEngine;
using UnityEngine.UI;
using System;
using Alvonor.Core;

public class TemplateUiMoreGamesButton : TemplateUiButton
{
	/// <summary>
	/// Starts as an empty delegate, so a press works before any handler is attached.
	/// </summary>
	public Action<bool> onButtonClick =delegate (bool x) { return;	};

	private bool next;

	private TemplateUiMoreGames mMoreGames;

    public override void OnSetup(UTXmlParser.Tag tag)
    {
		base.OnSetup(tag);

		UTXmlParser.Attribute nextAttr =base.Tag.FindAttribute("next");
		if (nextAttr!=null)
		{
			this.next= nextAttr.Value.AsBoolean().Value;
		}

		if (this.Parent is TemplateUiMoreGames)
		{
			mMoreGames = (TemplateUiMoreGames ) this.Parent;
		}
		else
		{
			UTXmlParser.Attribute moreGames = base.Tag.FindAttribute("moreGames");
			
			if (moreGames != null)
			{
				this.mMoreGames = TemplateRoot.Instance.FindTemplate<TemplateUiMoreGames>(moreGames.Value);
				
			}
			else
			{ 
				XLog.OutError("Can't find  moreGames controller" + this.name);
			}
		}

	}


    protected override void ActionOnPress()
    {
		onButtonClick(next);
    }

}
