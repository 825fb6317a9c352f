/*
 * Gives an options menu apply-or-cancel behavior over its child parameters: each child is bound to
 * the same-named parameter found up the template tree and to a private cache parameter. Enabling
 * the menu resets the state and reapplies the cache bindings; disabling it acts on whichever of
 * Apply or Cancel was called last.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Alvonor.Core;

namespace Alvonor.Templates
{
	[XType("Ui.Menu.Options")]
	public class XTemplateUiMenuOptions : XTemplateUiMenu
	{
		private enum State
		{
			UNKNOWN,
			APPLY,
			CANCEL
		}

		private State mCurrentState;

		private List<XIParameter> mGeneralParameters = new List<XIParameter>();
		private List<XIParameter> mLocalParameters = new List<XIParameter>();
		private List<XIParameter> mCacheParameters = new List<XIParameter>();
		private List<XIBinding> mGeneralBindings = new List<XIBinding>();
		private List<XIBinding> mChacheBindings = new List<XIBinding>();

		public override void OnStart()
		{
			XLog.Out("[TEMPLATE] XTemplateUiMenuOptions.OnStart(...) ");

			// The child parameter templates become the local parameters; the two loops below build
			// parallel lists in the same order.
			mLocalParameters.AddRange(this.GetChildrenTemplates<XTemplateUtParameter>().Cast<XIParameter>());

			foreach(XIParameter p in mLocalParameters)
			{
				string name = p.Name;
				// The search starts at Parent and goes up, so a child never matches itself.
				XTemplateUtParameter generalParameter = Parent.FindTemplate<XTemplateUtParameter>(name, XFindTemplateDirection.Up);
				mGeneralParameters.Add(generalParameter);

				XBindingAuto generalBinding = new XBindingAuto(generalParameter, p);
				mGeneralBindings.Add(generalBinding);
				// Applying the primary direction once here syncs each pair as soon as the binding
				// exists.
				generalBinding.ApplyPrimary();
			}

			foreach (XIParameter p in mLocalParameters)
			{
				// Each cache parameter carries the local parameter's name and exists only inside
				// this menu.
				XParameterBase cacheParameter = new XParameterBase() { Name = p.Name };
				mCacheParameters.Add(cacheParameter);

				XBindingManual cacheBinding = new XBindingManual(p, cacheParameter);
				mChacheBindings.Add(cacheBinding);
				cacheBinding.ApplyPrimary();
			}
		}

		public void Apply()
		{
			mCurrentState = State.APPLY;
		}

		public void Cancel()
		{
			mCurrentState = State.CANCEL;
		}

		private void OnEnable()
		{
			mCurrentState = State.UNKNOWN;
			// If this runs before OnStart, the list is still empty and nothing is applied.
			mChacheBindings.ForEach((b) => b.ApplyPrimary());
		}

		private void OnDisable()
		{
			// On APPLY the general bindings run their secondary direction and the caches are
			// applied again; on CANCEL only the cache bindings run their secondary direction;
			// closing in the UNKNOWN state changes nothing.
			if (mCurrentState == State.APPLY)
			{
				mGeneralBindings.ForEach((b) => b.ApplySecondary());
				mChacheBindings.ForEach((b) => b.ApplyPrimary());
			}
			else if (mCurrentState == State.CANCEL)
			{
				mChacheBindings.ForEach((b) => b.ApplySecondary());
			}
		}
	}
}
