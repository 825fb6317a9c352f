/*
 * Exposes the Ut.Animator.Set expression command, whose SetAnimatorTrigger overloads set an
 * Animator parameter on a template's GameObject. Each overload first checks its arguments for
 * null. It then resolves the target template and caches it in mTemplate. The target is the
 * command's Owner when the list starts with a parameter name, or a template looked up by name
 * through XTemplateRoot when a string trigger follows. The XGameObject.SetAnimatorParameter call
 * is wrapped in a lambda and handed to RestoreWhenEnabled. That method attaches the nested
 * XAnimatorRestoreWhenEnabled component to the GameObject, so the call runs now if the object is
 * active or waits until it is next enabled.
 */
using System;
using UnityEngine;
using Xtension;
using Alvonor.Core;

namespace Alvonor.Templates
{
	// Animator Ut.Animator.Set
	[XType("Ut.Animator.Set")]
	public class XExpressionCommandUtAnimatorSet : XExpressionCommand
	{
		//-----
		public class XAnimatorRestoreWhenEnabled : MonoBehaviour
		{
			/// <summary>
			/// Runs the action at once when the GameObject is active in the hierarchy, and
			/// otherwise keeps it for OnEnable. Only one action is held, so a second Set while
			/// inactive replaces the first. A null action returns early and leaves any pending one
			/// in place.
			/// </summary>
			public void Set(Action action)
			{
				if (action == null)
					return;

				mAction = action;
				
				if (gameObject.activeInHierarchy)
				{
					mAction();
					// Cleared after running so the next OnEnable does not replay an action that
					// has already been applied.
					mAction = null;
				}
			}

			public void OnEnable()
			{
				if (mAction == null)
					return;

				// Runs the deferred action once on reactivation and then drops it, so a later
				// disable and enable does nothing unless Set is called again.
				mAction();

				mAction = null;
			}

			private Action mAction;
		}
		//-----

		//--------------------------------------------------------------------------	
		[XExpression("")]
		public void SetAnimatorTrigger(string triggerName)
		{
			if (triggerName == null)
			{
				Debug.LogErrorFormat("[COMMAND] ExpressionCommandUtAnimatorSet.SetAnimatorTrigger(..) - please specify all parameters on Template '{0}'.",
					name);
				return;
			}
			// mTemplate is filled only while it is null. The first call that resolves a target
			// fixes it for every later call on this command, whichever overload or name is used.
			if (mTemplate == null)
				mTemplate = Owner;
			if (mTemplate == null)
			{
				Debug.LogErrorFormat("[COMMAND] ExpressionCommandUtAnimatorSet.SetAnimatorTrigger(..) - not possible to find Owner on Template with name '{0}'.", name);
				return;
			}
			// The lambda reads mTemplate and the cached hash when it runs, which may be at the
			// next OnEnable rather than now.
			RestoreWhenEnabled(() =>
			{
				XGameObject.SetAnimatorParameter(mTemplate.gameObject, GetParameterHash(triggerName));
			});

		}

		//trigger = ((Ut.Animator.Set OurFreeCoins.wall/Animator.free.coin.trigger))
		//--------------------------------------------------------------------------	
		[XExpression("")]
		public void SetAnimatorTrigger(string templateOrTriggerName, object triggerNameOrStep)
		{
			if (templateOrTriggerName == null)
			{
				Debug.LogErrorFormat("[COMMAND] ExpressionCommandUtAnimatorSet.SetAnimatorTrigger(..) - please specify all parameters on Template '{0}'.",	name);
				return;
			}
			if (triggerNameOrStep == null)
			{
				Debug.LogErrorFormat("[COMMAND] ExpressionCommandUtAnimatorSet.SetAnimatorTrigger(..) - please specify all parameters on Template '{0}'.", name);
				return;
			}
			// A float second argument means the first argument is a parameter name on the Owner's
			// Animator, and the float is passed on to SetAnimatorParameter with that name's hash.
			if (triggerNameOrStep is float)
			{
				if (mTemplate == null)
					mTemplate = Owner;
				if (mTemplate == null)
				{
					Debug.LogErrorFormat("[COMMAND] ExpressionCommandUtAnimatorSet.SetAnimatorTrigger(..) - not possible to find Owner on Template with name '{0}'!", name);
					return;
				}
				RestoreWhenEnabled(() =>
				{
					XGameObject.SetAnimatorParameter(mTemplate.gameObject, GetParameterHash(templateOrTriggerName), (float)triggerNameOrStep);
				});
			}
			//--------------------
			//((Ut.Animator.Set ComeOn.View/whoosh 0))
			//((Ut.Animator.Set Template 'trigger'))
			//((Ut.Animator.Set ComeOn.View/whoosh 0))
			//--------------------
			else if (triggerNameOrStep is string)
			{
				// A string second argument changes the meaning: the first argument names a
				// template found through XTemplateRoot, and the second is the trigger, as in the
				// examples above. The lookup only happens while mTemplate is still null.
				if (mTemplate == null)
                    mTemplate = XTemplateRoot.Instance.FindTemplate<XTemplateBase>(templateOrTriggerName, XFindTemplateDirection.Default);
				if (mTemplate == null)
				{
					Debug.LogErrorFormat("[COMMAND] ExpressionCommandUtAnimatorSet.SetAnimatorTrigger(..) - not possible to find Template with name '{0}' on !", templateOrTriggerName);
					return;
				}
				RestoreWhenEnabled(() =>
				{
					// Here the trigger hash is computed on every run, unlike the Owner branches,
					// which go through GetParameterHash.
					XGameObject.SetAnimatorParameter(mTemplate.gameObject, Animator.StringToHash((string)triggerNameOrStep));
				});

			}
			else
			{
				// Any other boxed type, such as an int, ends here, because only float and string
				// are matched above.
				Debug.LogErrorFormat("[COMMAND] ExpressionCommandUtAnimatorSet.SetAnimatorTrigger(..) - incorrect type of value '{0}'!",	triggerNameOrStep);
			}
		}

		//trigger = ((Ut.Animator.Set OurFreeCoins.wall/Animator.free.coin.trigger 0.1 0.4))
		//--------------------------------------------------------------------------	
		[XExpression("")]
		public void SetAnimatorTrigger(string templateOrTriggerName, object triggerNameOrMinDelay, object delayOrMaxDelay)
		{
			if (templateOrTriggerName == null)
			{
				Debug.LogErrorFormat("[COMMAND] ExpressionCommandUtAnimatorSet.SetAnimatorTrigger(..) - please specify all parameters on Template '{0}'.", name);
				return;
			}
			if (triggerNameOrMinDelay == null)
			{
				Debug.LogErrorFormat("[COMMAND] ExpressionCommandUtAnimatorSet.SetAnimatorTrigger(..) - please specify all parameters on Template '{0}'.", name);
				return;
			}
			if (delayOrMaxDelay == null)
			{
				Debug.LogErrorFormat("[COMMAND] ExpressionCommandUtAnimatorSet.SetAnimatorTrigger(..) - please specify all parameters on Template '{0}'.", name);
				return;
			}
			// With two floats, the first argument is a parameter name on the Owner and the floats
			// are passed as minimum and maximum, as in the '0.1 0.4' example above.
			if (triggerNameOrMinDelay is float && delayOrMaxDelay is float)
			{
				if (mTemplate == null)
					mTemplate = Owner;
				if (mTemplate == null)
				{
					Debug.LogErrorFormat("[COMMAND] ExpressionCommandUtAnimatorSet.SetAnimatorTrigger(..) - not possible to find Owner on Template with name '{0}'.", name);
					return;
				}
				RestoreWhenEnabled(() =>
				{
					XGameObject.SetAnimatorParameter(mTemplate.gameObject, GetParameterHash(templateOrTriggerName), (float)triggerNameOrMinDelay, (float)delayOrMaxDelay);
				});
			}
			else if (triggerNameOrMinDelay is string && delayOrMaxDelay is float)
			{
				// With a string and then a float, the first argument names a template, the second
				// is the trigger and the float is passed as the single extra value.
				if (mTemplate == null)
					mTemplate = XTemplateRoot.Instance.FindTemplate<XTemplateBase>(templateOrTriggerName, XFindTemplateDirection.Default);
				if (mTemplate == null)
				{
					Debug.LogErrorFormat("[COMMAND] ExpressionCommandUtAnimatorSet.SetAnimatorTrigger(..) - not possible to find Template with name '{0}' on GameObject '{1}'.", templateOrTriggerName, name);
					return;
				}
				RestoreWhenEnabled(() =>
				{
					XGameObject.SetAnimatorParameter(mTemplate.gameObject, Animator.StringToHash(triggerNameOrMinDelay as string), delayOrMaxDelay);
				});
			}
			//((Ut.Animator.Set Template 'trigger' [TimeMin] [TimeMax]))
			else
			{
				Debug.LogErrorFormat("[COMMAND] ExpressionCommandUtAnimatorSet.SetAnimatorTrigger(..) - not possible to interpret parameters '{0}'.", name);
			}
		}

		//--------------------------------------------------------------------------	
		[XExpression("")]
		public void SetAnimatorTrigger(string templateName, object triggerName, object minDelay, float maxDelay)
		{
			if (templateName == null)
			{
				Debug.LogErrorFormat("[COMMAND] ExpressionCommandUtAnimatorSet.SetAnimatorTrigger(..) - please specify all parameters on Template '{0}'.", name);
				return;
			}
			if (triggerName == null)
			{
				Debug.LogErrorFormat("[COMMAND] ExpressionCommandUtAnimatorSet.SetAnimatorTrigger(..) - please specify all parameters on Template '{0}'.", name);
				return;
			}
			if (minDelay == null)
			{
				Debug.LogErrorFormat("[COMMAND] ExpressionCommandUtAnimatorSet.SetAnimatorTrigger(..) - please specify all parameters on Template '{0}'.", name);
				return;
			}
			// Only a string trigger with a float minimum is accepted; maxDelay is already typed
			// float, so it needs no check.
			if (triggerName is string && minDelay is float)
			{
				if (mTemplate == null)
					mTemplate = XTemplateRoot.Instance.FindTemplate<XTemplateBase>(templateName, XFindTemplateDirection.Default);
				if (mTemplate == null)
				{
					Debug.LogErrorFormat("[COMMAND] ExpressionCommandUtAnimatorSet.SetAnimatorTrigger(..) - not possible to find Template with name '{0}' on GameObject with name '{1}'.", templateName, name);
					return;
				}
				RestoreWhenEnabled(() =>
				{
					XGameObject.SetAnimatorParameter(mTemplate.gameObject, Animator.StringToHash(triggerName as string), (float)minDelay, maxDelay);
				});
			}
			else
			{
				Debug.LogErrorFormat("[COMMAND] ExpressionCommandUtAnimatorSet.SetAnimatorTrigger(..) - not possible to interpret parameters '{0}'.", name);
			}
		}

		//--------------------------------------------------------------------------	
		private int GetParameterHash(string parameterName)
		{
			// The hash is computed on the first call and kept in mMParameterHash; later calls
			// return that stored value.
			if (mParameterHash.HasValue == false)
				mParameterHash = Animator.StringToHash(parameterName);
			return mParameterHash.Value;
		}

		//-----------------------------------------------
		private void RestoreWhenEnabled(Action action)
		{
			// Reuses the component if the GameObject already has one, so commands that target the
			// same object share its single pending-action slot.
			var restore = mTemplate.gameObject.GetComponent<XAnimatorRestoreWhenEnabled>();
			if (restore == null)
				restore = mTemplate.gameObject.AddComponent<XAnimatorRestoreWhenEnabled>();
			restore.Set(action);
		}

		private XTemplateBase mTemplate;
		private int? mParameterHash;
		private AnimatorControllerParameterType? mParameterType;


	}
}
