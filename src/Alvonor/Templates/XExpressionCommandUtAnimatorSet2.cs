/*
 * Sets a parameter or fires a trigger on an Animator from an expression command that takes one to
 * five arguments. OnInvoke picks an overload by argument count. Each overload looks at the runtime
 * types of its arguments and at the parameter types in a shared name-hash cache, and from these
 * decides whether the first argument is a parameter on the owning template or the name of another
 * template found through XTemplateRoot. Longer overloads resolve the target template, store it,
 * and forward to a shorter overload, which then reuses it. Every write goes through a
 * SetAnimatorParameter extension on GameObject and is skipped while the target is inactive in the
 * hierarchy.
 */
namespace Alvonor.Templates
{
	using UnityEngine;
    using System.Collections;
    using System.Collections.Generic;

    using Alvonor.Core;

    /// <summary>
    /// Each instance keeps caches of the resolved template, the parameter hash and the parameter
    /// type, so it stays tied to the first target and name it resolves; only the type cache is
    /// shared across instances.
    /// </summary>
    [XType("Ut.Animator.Set.2")]
	public class XExpressionCommandUtAnimatorSet2 : XExpressionCommand
	{
        /// <summary>
        /// The first argument is always turned into a string. The fourth and fifth arguments are
        /// converted to float through XParameter.ValueConvertTo; the rest pass on as raw objects.
        /// For example, five arguments ("Hero", "Speed", 2, 0.1, 0.5) reach the five-argument
        /// overload with value1 = 2, value2 = 0.1f and value3 = 0.5f.
        /// </summary>
        protected override void OnInvoke(IEnumerable<XIParameter> input, ref XIParameter result)
        {
            Debug.Log("[COMMAND] ExpressionCommandUtAnimatorSet.OnExecute(...) ");

            switch (input.Count()) 
            {
                case 1: SetAnimatorParameter(input.ElementAt(0).Value.ToString());                                                                                                                                                                   break;
                case 2: SetAnimatorParameter(input.ElementAt(0).Value.ToString(), input.ElementAt(1).Value); break;
                case 3: SetAnimatorParameter(input.ElementAt(0).Value.ToString(), input.ElementAt(1).Value, input.ElementAt(2).Value); break;
                case 4: SetAnimatorParameter(input.ElementAt(0).Value.ToString(), input.ElementAt(1).Value, input.ElementAt(2).Value, XParameter.ValueConvertTo<float>(input.ElementAt(3))); break;
                case 5: SetAnimatorParameter(input.ElementAt(0).Value.ToString(), input.ElementAt(1).Value.ToString(), input.ElementAt(2).Value, XParameter.ValueConvertTo<float>(input.ElementAt(3)), XParameter.ValueConvertTo<float>(input.ElementAt(4))); break;
				// Zero arguments or more than five arguments end here with an error naming this
				// command, and nothing is set.
				default: 
					Debug.LogErrorFormat("[COMMAND] ExpressionCommandUtAnimatorSet.OnExecute(...)  '{0}' has incorrect parameters.", name);
					return;
			} 
        }

		/// <summary>
		/// Trigger-only form. The target is the template already stored in mTemplate, or Owner when
		/// none is stored yet; this is how the longer overloads redirect the trigger to a template
		/// they found by name. A name whose type cannot be found, or whose type is not Trigger,
		/// only produces an error.
		/// </summary>
		public void SetAnimatorParameter(string parameterName)
		{
			if (parameterName == null)
			{
				Debug.LogErrorFormat("[COMMAND] ExpressionCommandUtAnimatorSet.SetAnimatorParameter(..) - please specify all parameters on Template '{0}'.", name);
				return;
			}
			
			// Owner is looked up only while mTemplate is empty; once it is set, every later call
			// on this instance uses the same template.
			if (mTemplate == null)
			{
				mTemplate = Owner;	
			}
			
			if (mTemplate == null)
			{
				Debug.LogErrorFormat("[COMMAND] ExpressionCommandUtAnimatorSet.SetAnimatorParameter(..) - not possible to find Owner on Template with name '{0}'.", name);
				return;
			}
			
			// An inactive target is skipped silently, with no log entry.
			if (!mTemplate.gameObject.activeInHierarchy)
			{
				return;
			}

			int parameterHash = GetParameterHash(parameterName);
            var parameterType = GetParameterType(parameterHash);
			
			// When the type is still unknown after the rescan, the whole shared cache is written
			// out as hash=type lines, so the known hashes and types appear in the log next to the
			// error.
			if (!parameterType.HasValue)
			{
				Debug.LogErrorFormat("[COMMAND] ExpressionCommandUtAnimatorSet.SetAnimatorParameter(..) - not possible to define parameter type '{0}'.", parameterName);

                foreach (var p in mParametersTypesCache)
                {
                    Debug.LogErrorFormat("[COMMAND] [PT] {0}={1}", p.Key, p.Value);
                }
				
				return;
			}
			
			if (parameterType.Value != AnimatorControllerParameterType.Trigger)
			{
				Debug.LogErrorFormat("[COMMAND] ExpressionCommandUtAnimatorSet.SetAnimatorParameter(..) - current parameter '{0}' is not a Trigger. Please, specify value!", parameterName);
				return;
			}
			
			// Only the name hash reaches the GameObject extension, not the name itself.
			mTemplate.gameObject.SetAnimatorParameter(parameterHash);			
		}

		/// <summary>
		/// Two-argument form. Branch one takes a Trigger name with a float value; branch two takes
		/// a template name with a trigger name as the value; otherwise the first argument is a
		/// parameter and the second is its new value. For example, ("Jump", 0.5f) with Jump a
		/// Trigger takes branch one, ("Hero", "Jump") takes branch two, and ("Speed", 3f) with
		/// Speed a Float takes branch three.
		/// </summary>
		public void SetAnimatorParameter(string parameterName, object value)
		{
			if (parameterName == null)
			{
				Debug.LogErrorFormat("[COMMAND] ExpressionCommandUtAnimatorSet.SetAnimatorParameter(..) - please specify all parameters on Template '{0}'.", name);
				return;
			}

			if (value == null)
			{
				Debug.LogErrorFormat("[COMMAND] ExpressionCommandUtAnimatorSet.SetAnimatorParameter(..) - please specify all parameters on Template '{0}'.", name);
				return;
			}

			// A name missing from the shared cache makes IsTrigger and IsParameter rescan the
			// Animators under the template root. A first argument that is a template name rather
			// than a parameter therefore causes a rescan on each call.
			if (IsTrigger(parameterName) && value is float)
			{
				if (mTemplate == null)
				{
					mTemplate = Owner;	
				}
				
				if (mTemplate == null)
				{
					Debug.LogErrorFormat("[COMMAND] ExpressionCommandUtAnimatorSet.SetAnimatorParameter(..) - not possible to find Owner on Template with name '{0}'.", name);
					return;
				}
				
				if (!mTemplate.gameObject.activeInHierarchy)
				{
					return;
				}

				int parameterHash = GetParameterHash(parameterName);				
				mTemplate.gameObject.SetAnimatorParameter(parameterHash, (float)value);
			}
			else if (value is string && IsTrigger(value as string))
			{
				if (mTemplate == null)
				{
					// Here the first argument names a template. It is found from XTemplateRoot
					// with the default search direction and stored, so the trigger call below
					// targets it instead of Owner.
					mTemplate = XTemplateRoot.Instance.FindTemplate<XTemplateBase>(parameterName, XFindTemplateDirection.Default);
				}
				
				if (mTemplate == null)
				{
					Debug.LogErrorFormat("[COMMAND] ExpressionCommandUtAnimatorSet.SetAnimatorParameter(..) - not possible to find Template with name '{0}' on .", parameterName);
					return;
				}
				
				if (!mTemplate.gameObject.activeInHierarchy)
				{
					return;
				}

				// The one-argument overload checks the trigger's type again and fires it on the
				// template stored above.
				SetAnimatorParameter(value as string);
			}
			else
			{
				if (mTemplate == null)
				{
					mTemplate = Owner;	
				}
				
				if (mTemplate == null)
				{
					Debug.LogErrorFormat("[COMMAND] ExpressionCommandUtAnimatorSet.SetAnimatorParameter(..) - not possible to find Owner on Template with name '{0}'.", name);
					return;
				}
				
				if (!mTemplate.gameObject.activeInHierarchy)
				{
					return;
				}
				
				int parameterHash = GetParameterHash(parameterName);	
				// value is passed as an object without comparing it to the parameter's type,
				// unlike the trigger paths.
				mTemplate.gameObject.SetAnimatorParameter(parameterHash, value);
			}
		}
		
		/// <summary>
		/// Three-argument form. For example, ("Jump", 0.2f, 1f) with Jump a Trigger takes the first
		/// branch. ("Hero", "Speed", 3f) takes the second branch and forwards ("Speed", 3f) to the
		/// two-argument form. ("Speed", 3f, 0.5f) with Speed not a Trigger takes the third branch.
		/// </summary>
		public void SetAnimatorParameter(string identity, object value1, object value2)
		{
			if (identity == null)
			{
				Debug.LogErrorFormat("[COMMAND] ExpressionCommandUtAnimatorSet.SetAnimatorParameter(..) - please specify all parameters on Template '{0}'.", name);
				return;
			}
			
			if (value1 == null)
			{
				Debug.LogErrorFormat("[COMMAND] ExpressionCommandUtAnimatorSet.SetAnimatorParameter(..) - please specify all parameters on Template '{0}'.", name);
				return;
			}
			
			if (value2 == null)
			{
				Debug.LogErrorFormat("[COMMAND] ExpressionCommandUtAnimatorSet.SetAnimatorParameter(..) - please specify all parameters on Template '{0}'.", name);
				return;
			}

			if (IsTrigger(identity) && value1 is float && value2 is float)
			{
				if (mTemplate == null)
				{
					mTemplate = Owner;	
				}
				
				if (mTemplate == null)
				{
					Debug.LogErrorFormat("[COMMAND] ExpressionCommandUtAnimatorSet.SetAnimatorParameter(..) - not possible to find Owner on Template with name '{0}'.", name);
					return;
				}
				
				if (!mTemplate.gameObject.activeInHierarchy)
				{
					return;
				}
				
				int parameterHash = GetParameterHash(identity);				
				var parameterType = GetParameterType(parameterHash);
				
				if (!parameterType.HasValue)
				{
					Debug.LogErrorFormat("[COMMAND] ExpressionCommandUtAnimatorSet.SetAnimatorParameter(..) - not possible to define parameter type '{0}' on GameObject '{1}'.", identity, name);
					return;
				}
				
				mTemplate.gameObject.SetAnimatorParameter(parameterHash, (float)value1, (float)value2);
			}
			else if (value1 is string)
			{
				if (mTemplate == null)
				{
					// Any string value1 sends identity to this template lookup, even when identity
					// is itself a parameter name, because the branch tests only value1's type.
					mTemplate = XTemplateRoot.Instance.FindTemplate<XTemplateBase>(identity, XFindTemplateDirection.Default);
				}
				
				if (mTemplate == null)
				{
					Debug.LogErrorFormat("[COMMAND] ExpressionCommandUtAnimatorSet.SetAnimatorParameter(..) - not possible to find Template with name '{0}' on GameObject '{1}'.", identity, name);
					return;
				}
				
				if (!mTemplate.gameObject.activeInHierarchy)
				{
					return;
				}
				
				SetAnimatorParameter(value1 as string, value2);
			}
			
			else if (value2 is float)
			{
				if (mTemplate == null)
				{
					mTemplate = Owner;	
				}
				
				if (mTemplate == null)
				{
					Debug.LogErrorFormat("[COMMAND] ExpressionCommandUtAnimatorSet.SetAnimatorParameter(..) - not possible to find Owner on Template with name '{0}'.", name);
					return;
				}
				
				if (!mTemplate.gameObject.activeInHierarchy)
				{
					return;
				}
				
				int parameterHash = GetParameterHash(identity);				
				var parameterType = GetParameterType(parameterHash);
				
				if (!parameterType.HasValue)
				{
					Debug.LogErrorFormat("[COMMAND] ExpressionCommandUtAnimatorSet.SetAnimatorParameter(..) - not possible to define parameter type '{0}' on GameObject '{1}'.", identity, name);
					return;
				}
				
				// value1 is passed untyped; the cast of value2 succeeds because the branch
				// condition has already checked that it is a boxed float.
				mTemplate.gameObject.SetAnimatorParameter(parameterHash, value1, (float)value2);
			}
			else
			{
				// Reached when value1 is not a string and value2 is not a float, unless identity
				// is a Trigger followed by two floats.
				Debug.LogErrorFormat("[COMMAND] ExpressionCommandUtAnimatorSet.SetAnimatorParameter(..) - not possible to interpret parameters '{0}'.", name);
				return;				
			}
		}
		
		/// <summary>
		/// Four-argument form, reached from OnInvoke and from the five-argument form. A value1 that
		/// names a Trigger or any other parameter makes identity a template name, and the call
		/// forwards to the three-argument form. Otherwise identity has to be a non-trigger
		/// parameter, and value2 goes through Convert.ToSingle, so boxed ints, doubles and numeric
		/// strings are accepted as well as floats.
		/// </summary>
		public void SetAnimatorParameter(string identity, object value1, object value2, float value3)
		{
			if (identity == null)
			{
				Debug.LogErrorFormat("[COMMAND] ExpressionCommandUtAnimatorSet.SetAnimatorParameter(..) - please specify all parameters on Template '{0}'.", name);
				return;
			}
			
			if (value1 == null)
			{
				Debug.LogErrorFormat("[COMMAND] ExpressionCommandUtAnimatorSet.SetAnimatorParameter(..) - please specify all parameters on Template '{0}'.", name);
				return;
			}
			
			if (value2 == null)
			{
				Debug.LogErrorFormat("[COMMAND] ExpressionCommandUtAnimatorSet.SetAnimatorParameter(..) - please specify all parameters on Template '{0}'.", name);
				return;
			}
			
			if (value1 is string && IsTrigger(value1 as string))
			{
				if (mTemplate == null)
				{
					mTemplate = XTemplateRoot.Instance.FindTemplate<XTemplateBase>(identity, XFindTemplateDirection.Default);
				}
				
				if (mTemplate == null)
				{
					Debug.LogErrorFormat("[COMMAND] ExpressionCommandUtAnimatorSet.SetAnimatorParameter(..) - not possible to find Template with name '{0}' on GameObject with name '{1}'.", identity, name);
					return;
				}
				
				if (!mTemplate.gameObject.activeInHierarchy)
				{
					return;
				}
				
				SetAnimatorParameter(value1 as string, value1, value2);
			}
			
			else if (value1 is string && IsParameter(value1 as string))
			{
				if (mTemplate == null)
				{
					mTemplate = XTemplateRoot.Instance.FindTemplate<XTemplateBase>(identity, XFindTemplateDirection.Default);
				}
				
				if (mTemplate == null)
				{
					Debug.LogErrorFormat("[COMMAND] ExpressionCommandUtAnimatorSet.SetAnimatorParameter(..) - not possible to find Template with name '{0}' on GameObject with name '{1}'.", identity, name);
					return;
				}
				
				if (!mTemplate.gameObject.activeInHierarchy)
				{
					return;
				}
				
				SetAnimatorParameter(value1 as string, value1, value2);
			}
			
			else if (IsParameter(identity))
			{
				// Owner is used only when neither an earlier call nor the five-argument form has
				// already stored a template.
				if (mTemplate == null)
				{
					mTemplate = Owner;	
				}
				
				if (mTemplate == null)
				{
					Debug.LogErrorFormat("[COMMAND] ExpressionCommandUtAnimatorSet.SetAnimatorParameter(..) - not possible to find Template with name '{0}' on GameObject '{1}'.", identity, name);
					return;
				}
				
				if (!mTemplate.gameObject.activeInHierarchy)
				{
					return;
				}
				
				int parameterHash = GetParameterHash(identity);				
				var parameterType = GetParameterType(parameterHash);
				
				if (!parameterType.HasValue)
				{
					Debug.LogErrorFormat("[COMMAND] ExpressionCommandUtAnimatorSet.SetAnimatorParameter(..) - not possible to define parameter type '{0}' on GameObject '{1}'.", identity, name);
					return;
				}
				
				mTemplate.gameObject.SetAnimatorParameter(parameterHash, value1, System.Convert.ToSingle(value2), value3);
			}
			else
			{
				Debug.LogErrorFormat("[COMMAND] ExpressionCommandUtAnimatorSet.SetAnimatorParameter(..) - not possible to interpret parameters '{0}'.", name);
				return;				
			}
		}
		
		/// <summary>
		/// Five-argument form. It resolves animatorName to a template, stores it, and calls the
		/// four-argument form, whose parameter branch then uses that template instead of Owner.
		/// parameterName has to be a non-trigger parameter, so trigger names end in the error
		/// branch. For example, ("Hero", "Speed", 2, 0.1f, 0.5f) ends in the four-argument form
		/// with identity "Speed", value1 2, value2 0.1f and value3 0.5f.
		/// </summary>
		public void SetAnimatorParameter(string animatorName, string parameterName, object value1, float value2, float value3)
		{
			if (IsParameter(parameterName))
			{
				if (mTemplate == null)
				{
					mTemplate = XTemplateRoot.Instance.FindTemplate<XTemplateBase>(animatorName, XFindTemplateDirection.Default);
				}
				
				if (mTemplate == null)
				{
					Debug.LogErrorFormat("[COMMAND] ExpressionCommandUtAnimatorSet.SetAnimatorParameter(..) - not possible to find Template with name '{0}' on GameObject '{1}'.", animatorName, name);
					return;
				}
				
				if (!mTemplate.gameObject.activeInHierarchy)
				{
					return;
				}
				
				SetAnimatorParameter(parameterName, value1, value2, value3);
			}
			else
			{
				Debug.LogErrorFormat("[COMMAND] ExpressionCommandUtAnimatorSet.SetAnimatorParameter(..) - not possible to interpret parameters '{0}'.", name);
				return;				
			}
		}

		private IEnumerator SetParameter(float delay, Animator animator, int parameterHash)
		{
			yield return new WaitForSeconds(delay);
			{
				animator.SetTrigger(parameterHash);
			}
		}
		
		private IEnumerator SetParameter(float delay, Animator animator, int parameterHash, object value)
		{
			yield return new WaitForSeconds(delay);
			
			if (value is bool)
			{
				animator.SetBool(parameterHash, (bool)value);	
			}
			else if (value is float)
			{
				animator.SetFloat(parameterHash, (float)value);
			}
			else if (value is int)
			{
				animator.SetInteger(parameterHash, (int)value);
			}
		}
		
		/// <summary>
		/// The hash is computed on the first call and kept in mParameterHash. Every later call on
		/// this instance returns that stored hash without hashing parameterName again.
		/// </summary>
		private int GetParameterHash(string parameterName)
		{
			if (!mParameterHash.HasValue)
			{
				mParameterHash = Animator.StringToHash(parameterName);
			}
			
			return mParameterHash.Value;
		}

        /// <summary>
        /// Looks in three places in turn: the stored mParameterType, then the shared cache, then
        /// the shared cache again after a rescan. A type found in either cache is stored and
        /// returned on every later call without looking at parameterHash. Null means none of the
        /// scanned Animators declares the hash.
        /// </summary>
        private System.Nullable<AnimatorControllerParameterType> GetParameterType(int parameterHash)
		{
			if (mParameterType.HasValue)
			{
				return mParameterType;
			}
			
            AnimatorControllerParameterType type;
			
			if (mParametersTypesCache.TryGetValue(parameterHash, out type))
			{
                return mParameterType = type;
			}
			
			UpdateAnimatorParameterTypeCache();
			
			if (mParametersTypesCache.TryGetValue(parameterHash, out type))
			{
                return mParameterType = type;
			}
			
			return null;
		}
		
		/// <summary>
		/// Animator.StringToHash produces the same value as AnimatorControllerParameter.nameHash,
		/// so lookups match the cache keys. A name that no scanned Animator declares counts as not
		/// a trigger.
		/// </summary>
		private static bool IsTrigger(string parameterName)
		{
            AnimatorControllerParameterType type;
			
			if (mParametersTypesCache.TryGetValue(Animator.StringToHash(parameterName), out type))
			{
				return type == AnimatorControllerParameterType.Trigger;
			}
			
			UpdateAnimatorParameterTypeCache();
			
			if (mParametersTypesCache.TryGetValue(Animator.StringToHash(parameterName), out type))
			{
				return type == AnimatorControllerParameterType.Trigger;
			}

			return false;
		}
		
		/// <summary>
		/// The counterpart of IsTrigger: it returns true for Float, Int and Bool parameters, and
		/// false for triggers and for unknown names.
		/// </summary>
		private static bool IsParameter(string parameterName)
		{
            AnimatorControllerParameterType type;

            if (mParametersTypesCache.TryGetValue(Animator.StringToHash(parameterName), out type))
            {
                return type != AnimatorControllerParameterType.Trigger;
            }

            UpdateAnimatorParameterTypeCache();

            if (mParametersTypesCache.TryGetValue(Animator.StringToHash(parameterName), out type))
            {
                return type != AnimatorControllerParameterType.Trigger;
            }

            return false;
		}	
		
		/// <summary>
		/// Walks the transforms under XTemplateRoot.Instance and records the parameters of each
		/// transform's Animator. Entries are only added, never replaced, so when two Animators
		/// declare the same name with different types, the one scanned first decides the cached
		/// type.
		/// </summary>
		private static void UpdateAnimatorParameterTypeCache()
		{
			XTransform.ProcessChildren(XTemplateRoot.Instance.transform, true, t =>
            {
                var animator = t.GetComponent<Animator>();
		
				if (animator == null)
				{
					return;
				}

				foreach (AnimatorControllerParameter parameter in animator.parameters)
				{				
					if (!mParametersTypesCache.ContainsKey(parameter.nameHash))
					{
						mParametersTypesCache[parameter.nameHash] = parameter.type;
					}
				}
			});
		}

		/// <summary>
		/// Static, so all instances share it. Nothing in this class removes its entries.
		/// </summary>
		private static Dictionary<int, AnimatorControllerParameterType> mParametersTypesCache = new Dictionary<int, AnimatorControllerParameterType>();
		
		/// <summary>
		/// Once any overload sets the target template, it stays set for the life of the instance.
		/// </summary>
		private XTemplateBase mTemplate;
		private int? mParameterHash;
        private AnimatorControllerParameterType? mParameterType;
	}
}
