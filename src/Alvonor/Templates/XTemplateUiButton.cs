/*
 * Forwards clicks of the Button on the same GameObject to the OnPress expression, and can lock the
 * button for a Block interval after each press.
 */
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Alvonor.Core;

namespace Alvonor.Templates
{
	[XType("Ui.Button")]
	public class XTemplateUiButton : XTemplateBase
	{
		private Button mButton;

		[XProperty("", true, null)]
		public XIExpression OnPress { get; set; }

		[XProperty]
		public TimeSpan Block { get; set; }

		[XProperty]
		public bool IsInteractable
		{
			// Both accessors call Initialize first, so the property works even if it is read or
			// set before OnSetup; without a Button it reads false and ignores writes.
			get { Initialize(); return mButton != null ? mButton.interactable : false; }
			set { Initialize(); if (mButton != null) mButton.interactable = value; }
		}

		[XProperty]
		public bool DebugOnPress { get; set; }

		public override void OnSetup(XParserXml.Tag tag)
		{
			XLog.Out("[TEMPLATE] XTemplateUiButton.OnSetup(...) ");

			Initialize();
		}

		private void Initialize()
		{
			// The null check makes the click listener attach only once, however many callers reach
			// Initialize.
			if (mButton == null)
			{
				mButton = gameObject.GetComponent<Button>();
				if (mButton != null)
				{
					mButton.onClick.AddListener(OnPressHandler);
				}
				else
				{
					XLog.OutError("[TEMPLATE] XTemplateButton - UI component 'Button' is not available on '{0}'", name);
				}
			}
		}

		private void OnPressHandler()
		{
			if (enabled && IsInteractable)
			{
				// With Block of 0.5 seconds, the button is made non-interactable and a delayed
				// coroutine turns it back on 0.5 seconds later; presses in between fail the
				// IsInteractable check.
				if (Block != TimeSpan.Zero)
				{
					IsInteractable = false;
					XCoroutine.Invoke(XCoroutine.Action(XCoroutine.Delay(XCoroutine.Create(), Block.TotalSeconds), () => { IsInteractable = true; }));
				}

				if (OnPress != null)
				{
					if (DebugOnPress) XExpression.Log(OnPress);
					OnPress();
				}
			}
		}
	}
}
