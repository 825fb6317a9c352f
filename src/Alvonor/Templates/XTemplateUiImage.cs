/*
 * Lets the Sprite property swap the sprite of the Image component on the same GameObject, loading
 * it by name through UTLoader and logging an error when either the component or the sprite is
 * missing.
 */
using UnityEngine;
using UnityEngine.UI;
using Alvonor.Core;

namespace Alvonor.Templates
{
	[XType("Ui.Image")]
	public class XTemplateUiImage : XTemplateBase
	{
		private Image mImage;
		private string mSpriteName;

		[XProperty]
		public string Sprite
		{
			get { return mSpriteName; }
			set { OnSpriteSet(value); }
		}

		private void OnSpriteSet(string spriteName)
		{
			mSpriteName = spriteName;

			// The name is stored even when empty, but an empty name leaves the current sprite
			// untouched.
			if (XString.IsNullOrEmpty(mSpriteName)) return;

			if (mImage == null)
			{
				mImage = gameObject.GetComponent<Image>();
			}

			if (mImage != null)
			{
				Sprite sprite = UTLoader.Load<Sprite>(spriteName);
				// On a failed load the previous sprite stays in place.
				if (sprite != null) mImage.sprite = sprite;
				else
					XLog.OutError("[TEMPLATE] XTemplateUiImage - couldn't load sprite '{0}' via template '{1}'", spriteName, name);
			}
			else
			{
				XLog.OutError("[TEMPLATE] XTemplateUiImage - couldn't find 'Image' component via template '{0}'!", name);
			}
		}
	}
}
