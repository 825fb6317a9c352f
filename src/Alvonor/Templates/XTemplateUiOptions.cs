/*
 * An options menu that keeps a cached copy of its parameter values and, when it closes, commits or
 * restores them. On start, each child parameter template is bound to the same-named parameter
 * found up the hierarchy (general bindings) and to a plain in-memory cache parameter (cache
 * bindings), and the primary step of each binding runs once. Apply and Cancel only record a state.
 * OnDisable acts on that state: APPLY runs the secondary step of the general bindings and
 * refreshes the cache; CANCEL runs the secondary step of the cache bindings; UNKNOWN changes
 * nothing. OnEnable resets the state and runs the cache bindings' primary step again.
 */
namespace Alvonor.Templates
{
    using Alvonor.Core;
    using UnityEngine;
    using System;
    using System.Collections.Generic;

    [XType("Ui.Options")]
    public class XTemplateUiOptions : XTemplateUiMenu
    {
        enum State
        {
            UNKNOWN, APPLY, CANCEL
        }

        private State mCurrentState = State.UNKNOWN;

        private List<XIParameter> mGeneralParameters = new List<XIParameter>();
        private List<XIParameter> mLocalParameters = new List<XIParameter>();
        private List<XIParameter> mCacheParameters = new List<XIParameter>();

        private List<XIBinding> mGeneralBindings = new List<XIBinding>();
        private List<XIBinding> mChacheBindings = new List<XIBinding>();

        public override void OnStart()
        {
            Debug.Log("[TEMPLATE] XTemplateOptions.OnStart(...) ");

            mLocalParameters.AddRange(GetChildrenTemplates<XTemplateUtParameter>().Cast<XIParameter>());

            // Создание общих параметров и биндингов к ним
            foreach (var lp in mLocalParameters)
            {
                var name = lp.Name;
                // Matching is by parameter Name. The general lists are filled in the same order as
                // mLocalParameters, so index i in each list refers to the same parameter.
                var sp = Parent.FindTemplate<XTemplateUtParameter>(name, XFindTemplateDirection.Up);
                mGeneralParameters.Add(sp);
                var binding = new XBindingAuto(sp, lp);
                mGeneralBindings.Add(binding);
                binding.ApplyPrimary();
            }

            // Создание локального кеша параметров и для них - биндингов
            foreach (var lp in mLocalParameters)
            {
                // The cache parameters live only in this list and do not belong to the template
                // hierarchy.
                var cp = new XParameterBase {Name = lp.Name};
                mCacheParameters.Add(cp);
                var binding = new XBindingManual(lp, cp);
                mChacheBindings.Add(binding);
                binding.ApplyPrimary();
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

            mChacheBindings.ForEach(b => b.ApplyPrimary());
        }

        /// <summary>
        /// The state is not reset here but in OnEnable, so closing the menu without calling Apply
        /// or Cancel leaves both the shared and the cached values untouched.
        /// </summary>
        private void OnDisable()
        {
            if (mCurrentState == State.APPLY)
            {
                mGeneralBindings.ForEach(b => b.ApplySecondary());
                mChacheBindings.ForEach(b => b.ApplyPrimary());
            }
            else if (mCurrentState == State.CANCEL)
            {
                mChacheBindings.ForEach(b => b.ApplySecondary());
            }
        }
    }
}
