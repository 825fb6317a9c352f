/*
 * Reads an audio clip and a volume from a template tag's attributes and plays that clip once at
 * the main camera's position. OnSetup resolves the clip through the resource lookup, and it
 * resolves the volume either as a literal number or as a named parameter template. Play later
 * passes that volume on as an integer or a float, depending on the parameter's type.
 */
using UnityEngine;

public class TemplateUtSound : TemplateBase
{
    AudioClip   mAudioClip;
    /// <summary>
    /// Default volume of 1, kept when the tag has neither a volume nor a parameter attribute.
    /// </summary>
    IParameter  mVolume = new ParameterBase { Value = 1f };

    //---------------------------------------------------------------------------------------------
    public TemplateUtSound()
    {
    }

    //---------------------------------------------------------------------------------------------
	public override void OnSetup( UTXmlParser.Tag tag )
    {
        Alvonor.Core.XLog.Out( "IT IS START OF TemplateUtSound __________" );

        UTXmlParser.Attribute audioClip = tag.FindAttribute( "audioclip" );
        if( audioClip != null )
            mAudioClip = TemplateUtResource.FindResource( audioClip.Value ).AsAudio;

        UTXmlParser.Attribute volume = tag.FindAttribute( "volume" );

        if( volume != null )
        {
            // A value that reads as neither a float nor an integer is treated as the name of a
            // parameter template to look up.
            if( volume.Value.IsFloat() )
                mVolume = new ParameterBase { Value = volume.Value.AsFloat() };
            else
            if( volume.Value.IsInteger() )
                mVolume = new ParameterBase { Value = volume.Value.AsInteger() };
            else
                mVolume = TemplateRoot.Instance.FindTemplate<TemplateUtParameter>( volume.Value );
        }

        // The parameter attribute is read last, so when both it and volume are present it replaces
        // the volume set above.
        UTXmlParser.Attribute parameter = tag.FindAttribute("parameter");
		if( parameter != null )
		{
			mVolume = TemplateRoot.Instance.FindTemplate<TemplateUtParameter>( parameter.Value );
		}
    }

    //---------------------------------------------------------------------------------------------
    public void Play()
    {
        if( mAudioClip == null )
            Alvonor.Core.XLog.OutError( string.Format( "TemplateUtSound: couldn't found audioclip '{0}'", Tag.FindAttribute( "audioclip" ).Value ) );

        // The volume's type decides which value accessor is used; a volume of any other type logs
        // an error and plays nothing.
        if( mVolume.IsInteger )
            AudioSource.PlayClipAtPoint( mAudioClip, Camera.main.transform.position, mVolume.ValueAsInteger );
        else
        if( mVolume.IsFloat )
            AudioSource.PlayClipAtPoint( mAudioClip, Camera.main.transform.position, mVolume.ValueAsFloat );
        else
            Alvonor.Core.XLog.OutError( string.Format( "TemplateUtSound: volume parameter has incorrect type '{0}'", Tag.FindAttribute( "volume" ).Value ) );
    }
}
