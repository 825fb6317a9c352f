/*
 * Plays an audio clip from a Resource template once at the main camera's position, at a volume
 * held in a parameter. The volume starts as a private parameter with value 1.0, but SetVolume can
 * bind it to another parameter, so later volume changes follow that shared value. Play fetches the
 * clip from the resource on first use and keeps it.
 */
using UnityEngine;

namespace Alvonor.Templates
{
    using Core;

    [XType("Ut.Sound")]
    public class XTemplateUtSound : XTemplateBase
    {
        [XProperty]
        public object Volume
        {
            get { return mVolume.Value; }
            set { SetVolume(value); }
        }

        [XProperty("", true, null)]
        public XTemplateUtResource Resource { get; set; }


        private AudioClip mAudioClip;
        /// <summary>
        /// May be replaced by a shared parameter in SetVolume; after that, setting a number writes
        /// into the shared parameter.
        /// </summary>
        private XIParameter mVolume = new XParameterBase() { Value = 1.0f };


        public void Play()
        {
            if (mAudioClip == null)
            {
                // Loaded once; later calls reuse the stored clip.
                mAudioClip = Resource.AsAudio;
            }
            if (mAudioClip == null)
            {
                XLog.OutError("[TEMPLATE] XTemplateUtSound.Play() - couldn't found audioclip '{0}'", Tag.FindAttribute("audioclip").Value);
                return;
            }

            // The volume is read at play time, so a bound parameter's latest value is used.
            if (XParameter.ValueCanConvertTo<float>(mVolume) == true)
            {
                AudioSource.PlayClipAtPoint(mAudioClip, Camera.main.transform.position, XParameter.ValueConvertTo<float>(mVolume));
            }
            else
            {
                XLog.OutError("[TEMPLATE] XTemplateUtSound.Play() - volume parameter has incorrect type '{0}'", Tag.FindAttribute("volume").Value);
            }
        }

        private void SetVolume(object volume)
        {
            if (volume is string)
            {
                string parameter = volume.ToString();
                // A numeric string sets the value; otherwise the string is taken as the name of a
                // parameter to bind to.
                if (XNumber.IsNumber(parameter))
                {
                    mVolume.Value = System.Convert.ToSingle(XNumber.AsNumber(volume));
                }
                else if (XParameter.IsParameter(parameter))
                {
                    mVolume = XParameter.Find(parameter);
                }
                else
                {
                    XLog.OutError("[TEMPLATE] XTemplateUtSound.SetVolume() - not possible to set value '{0}' to 'Volume' property on '{1}' template!", volume, name);
                }
            }
            else if (volume is XIParameter)
            {
                mVolume = volume as XIParameter;
            }
            else if (XNumber.IsNumber(volume))
            {
                mVolume.Value = System.Convert.ToSingle(volume);
            }
            else
            {
                XLog.OutError("[TEMPLATE] XTemplateUtSound.SetVolume() - not possible to set value '{0}' to 'Volume' property on '{1}' template!", volume, name);
            }
        }
    }
}
