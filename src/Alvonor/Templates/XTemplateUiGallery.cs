/*
 * Exposes a single parameter named "Gallery" (starting at 0) and maps its value onto an animation
 * offset, applied either to the GameObject named in GameObject or, when that is empty, to this
 * template's own object. The target is looked up by name at start and after each level load;
 * setting Value raises OnChange and reapplies the offset.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Alvonor.Core;

namespace Alvonor.Templates
{
	[XType("Ui.Gallery")]
	public class XTemplateUiGallery : XTemplateBase, XIParameter
	{
		private GameObject mGameObject;
		private XParameterBase mParameter = new XParameterBase("Gallery", 0.0f);

		public event Action<XIParameter> OnChange;

		[XProperty]
		public string GameObject { get; set; }

		[XProperty]
		public XTemplateUtResource Resource { get; set; }

		public override void OnStart()
		{
			Initialize();
		}

		public void OnEnable()
		{
			UpdateValue();
		}

		public string Name
		{
			get { return mParameter.Name; }
		}

		public object Value
		{
			get { return mParameter.Value; }
			set
			{
				mParameter.Value = value;

				// Listeners receive the inner parameter, not this template.
				if (OnChange != null) OnChange(mParameter);

				UpdateValue();
			}
		}

		public void UpdateValue()
		{
			// A value that cannot convert to float falls back to 0, the start of the animation.
			float value = 0.0f;

			if (XParameter.ValueCanConvertTo<float>(this)) {
				value = XParameter.ValueConvertTo<float>(this);
			}

			if (!string.IsNullOrEmpty(GameObject))
			{
				// Before Initialize finds the named object, or if none exists, the offset is
				// skipped silently.
				if (mGameObject)
				{
					XGameObject.Offset(mGameObject, Resource.AsAnimation, value);
				}
			}
			else
			{
				XGameObject.Offset(gameObject, Resource.AsAnimation, value);
				// Marking every active child Graphic dirty makes the UI redraw with the new
				// offset.
				UpdateGraphics();
			}
		}

		private void UpdateGraphics()
		{
			Graphic[] graphics = gameObject.GetComponentsInChildren<Graphic>(false);
			foreach (Graphic graphic in graphics)
			{
				graphic.SetAllDirty();
			}
		}

		private void OnLevelWasLoaded()
		{
			Initialize();
		}

		private void Initialize()
		{
			// Only the first successful lookup is kept; once found, later level loads keep the
			// same reference.
			if (mGameObject != null) return;

			mGameObject = UnityEngine.GameObject.Find(GameObject);
		}
	}
}
