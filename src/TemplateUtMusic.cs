/*
 * Plays a looping audio clip set up from an XML tag and cross-fades between music templates. Two
 * static slots, shared by all instances, hold the template now playing and the one waiting. Play
 * starts at silence when nothing plays, or otherwise queues itself. Each instance's Update moves
 * its own volume toward a target through FadeVolume. The current template rises to its volume
 * parameter; when another is queued it fades to zero and then calls Play on the queued one. With
 * the current slot empty, every instance fades to zero. OnSetup must run before Play, because it
 * creates the AudioSource.
 */
using UnityEngine;
using UTXmlParser;
using Alvonor.Core;

public class TemplateUtMusic : TemplateBase
{

	/// <summary>
	/// Created only when the tag has an audioclip attribute, so it stays null otherwise.
	/// </summary>
	AudioSource mAudioSource;

	static TemplateUtMusic mCurrentTemplateUtMusic;
	static TemplateUtMusic mNextTemplateUtMusic;
    /// <summary>
    /// The volume last written to the source; fades continue from it.
    /// </summary>
    float mCurrentVolume;

	/// <summary>
	/// Typed as the interface so OnSetup can swap in a shared TemplateUtParameter, whose live value
	/// then drives the volume; 1.0 is full volume.
	/// </summary>
	IParameter mVolume = new ParameterBase() { Value = 1.0f };
	/// <summary>
	/// Seconds for a full 0-to-1 change, because FadeVolume steps by deltaTime / fade. For example,
	/// fade 2 at 50 fps gives steps of 0.01.
	/// </summary>
	ParameterBase mFade = new ParameterBase() { Value = 1.0f };

    public TemplateUtMusic()
    {
    }
    
	public override void OnSetup(Tag tag)
	{
	    XLog.Out("IT IS START OF TemplateUtMusic __________");
		Attribute attribute = tag.FindAttribute("audioclip");
		if (attribute != null)
		{
			mAudioSource = gameObject.AddComponent<AudioSource>();
			mAudioSource.playOnAwake = false;
			mAudioSource.loop = true;
			// The clip comes from the resource registered under that name in TemplateUtResource's
			// shared cache, and it loads on the first AsAudio.
			mAudioSource.clip = TemplateUtResource.FindResource(attribute.Value).AsAudio;
		}

		Attribute volumeAttribute = tag.FindAttribute("volume");
		if (volumeAttribute != null)
		{
			if (volumeAttribute.Value.IsFloat())
			{
				mVolume.Value = volumeAttribute.Value.AsFloat();
			}
			else if (volumeAttribute.Value.IsInteger())
			{
				mVolume.Value = volumeAttribute.Value.AsInteger();
			}
			else
			{ 
				// Text that is not a number is taken as the name of a parameter template.
				mVolume = TemplateRoot.Instance.FindTemplate<TemplateUtParameter>(volumeAttribute.Value); ;
			}
		}

		Attribute fadeAttribute = tag.FindAttribute("fade");
		if (fadeAttribute != null)
		{
			if (fadeAttribute.Value.IsFloat())
			{
				mFade.Value = fadeAttribute.Value.AsFloat();
			}
			else if (fadeAttribute.Value.IsInteger())
			{
				mFade.Value = fadeAttribute.Value.AsInteger();
			}
			else
			{
				XLog.OutError(string.Format("TemplateUtMusic: fade has incorrect value '{0}'", fadeAttribute.Value));
			}
		}

		// Applied last, so it overrides any volume read above.
		Attribute parameterAttribute = tag.FindAttribute("parameter");
		if (parameterAttribute != null)
		{
			mVolume = TemplateRoot.Instance.FindTemplate<TemplateUtParameter>(parameterAttribute.Value);
		}
	}

	public void Play() 
	{
		if (mAudioSource == null)
		{
			XLog.OutError(string.Format("TemplateUtMusic: couldn't initialize audiosource '{0}'", name));
		}
		if (mAudioSource.GetComponent<AudioSource>() == null)
		{
			XLog.OutError(string.Format("TemplateUtMusic: couldn't found audioclip '{0}'", Tag.FindAttribute("audioclip").Value));
		}
		if (mVolume == null)
		{
			XLog.OutError(string.Format("TemplateUtMusic: volume parameter is invalid '{0}'", name));
		}

		// With nothing playing, the clip starts silent and Update fades it in. Otherwise it takes
		// the queued slot, replacing any earlier queued template.
		if (mCurrentTemplateUtMusic == null)
		{
			mAudioSource.volume = mCurrentVolume = 0;
			mAudioSource.Play();
			mCurrentTemplateUtMusic = this;
		}
		else
		{
			mAudioSource.volume = mCurrentVolume = 0;
			mNextTemplateUtMusic = this;
		}
	}

	public void Stop() 
	{
		// Only the slots are cleared and the source keeps playing; with no current template, each
		// instance's Update fades it to zero.
		mCurrentTemplateUtMusic = null;
		mNextTemplateUtMusic = null;
	}


	void Update() 
	{
		if (mCurrentTemplateUtMusic == null)
		{
			// The exact comparison works because FadeVolume snaps to its target once it is within
			// one step.
			if (mCurrentVolume == 0)
			{
				return;
			}
			mAudioSource.volume = mCurrentVolume = FadeVolume(Time.deltaTime, mFade.ValueAsFloat, mCurrentVolume, 0);
		}
		else if (mCurrentTemplateUtMusic == this)
		{

			if (mNextTemplateUtMusic == null)
			{
				// The target is read by the volume's type, so a volume of 0.5 gives 0.5 and 1 gives 1.
				float volume = mVolume.IsFloat ? mVolume.ValueAsFloat : mVolume.ValueAsInteger;
				if (mCurrentVolume == volume)
				{
					return;
				}
				mAudioSource.volume = mCurrentVolume = FadeVolume(Time.deltaTime, mFade.ValueAsFloat, mCurrentVolume, volume);
			}
			else
			{
				mAudioSource.volume = mCurrentVolume = FadeVolume(Time.deltaTime, mFade.ValueAsFloat, mCurrentVolume, 0);
				if (mCurrentVolume == 0)
				{
					TemplateUtMusic templateUtMusic = mNextTemplateUtMusic;
					// Both slots are cleared before Play, so Play takes the empty branch and
					// starts the queued clip at once.
					mCurrentTemplateUtMusic = null;
					mNextTemplateUtMusic = null;
					templateUtMusic.Play();
				}
			}
		}
	}

	/// <summary>
	/// For example, current 0.3, target 1, deltaTime 0.02 and fade 2 give a step of 0.01 and a
	/// difference of -0.7, so the result is 0.31. A fade of 0 makes the step infinite, which jumps
	/// straight to the target.
	/// </summary>
	static float FadeVolume(float deltaTime, float fade, float currentVolume, float realVolume) 
	{
		float result = currentVolume;
		float deltaVolume = deltaTime / fade;
		float difference = currentVolume - realVolume;
		if (Mathf.Abs(difference) < deltaVolume) 
		{
			result = realVolume;
		}
		else if (difference > 0.0f) 
		{
			result -= deltaVolume;
		}
		else 
		{
			result += deltaVolume;
		}

		return result;
	}



}
