/*
 * Links each child parameter of this options menu to a parameter of the same name, resolved
 * through the parent, and also to a new cache parameter. The menu then uses those bindings when it
 * closes. OnStart builds both sets of bindings and runs the primary step of each once. Apply and
 * Cancel only record a choice. OnDisable reads that choice: on Apply it runs the general bindings'
 * secondary step and then the cache bindings' primary step again; on Cancel it runs the cache
 * bindings' secondary step.
 */
using App42.Integration.Unity;
using UnityEngine;
using System.Collections.Generic;
using UTSystem.Json;
using System.Linq;
using Alvonor.Core;

public class TemplateOptions : TemplateUiMenu
{
	/// <summary>
	/// Reset to UNKNOWN on every enable, so closing without Apply or Cancel runs no binding at all.
	/// </summary>
	enum State {UNKNOWN, APPLY, CANCEL}

	private State mCurrentState;

	private List<IParameter> mGeneralParameters = new List<IParameter>();

	private List<IParameter> mLocalParameters    = new List<IParameter>();
	
	private List<IParameter> mCacheParameters    = new List<IParameter>();

	private List<IBinding>   mGeneralBindings = new List<IBinding>();
	
	private List<IBinding>   mChacheBindings   = new List<IBinding>();

	public override void OnStart()
	{
		XLog.Out("IT IS START OF TemplateOptions __________");

        mLocalParameters.AddRange( this.GetChildrenTemplate<TemplateUtParameter>().Cast<IParameter>() ) ;

		foreach (IParameter parameter in mLocalParameters)
        {
			TemplateUtParameter generalParam = Parent.ResolveTemplate<TemplateUtParameter>(parameter.Name);

			mGeneralParameters.Add(generalParam);

			BindingAuto binding= new BindingAuto(generalParam, parameter);
			mGeneralBindings.Add(binding);
			binding.ApplyPrimary();
		    
		}

		foreach (IParameter parameter in mLocalParameters)
		{
            // One cache parameter per local parameter, with the same Name.
            ParameterBase cacheParameter = new ParameterBase() { Name = parameter.Name};

			mCacheParameters.Add(cacheParameter);
			
            BindingManual bindingManualr = new BindingManual(parameter, cacheParameter);

			mChacheBindings.Add(bindingManualr);
			 
            bindingManualr.ApplyPrimary();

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

	private void OnDisable()
	{
		if (mCurrentState == State.APPLY)
		{
			mGeneralBindings.ForEach (b=>b.ApplySecondary());

			mChacheBindings.ForEach( b=>b.ApplyPrimary());
			
		}
		else if ( mCurrentState == State.CANCEL)
		{
			mChacheBindings.ForEach (b=>b.ApplySecondary());
		}
	}
}
