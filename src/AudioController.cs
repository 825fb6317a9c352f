/*
 * Plays and stops inspector-configured clips looked up by their Hash string. Init gives every
 * AudioGeneric entry its own AudioSource on this GameObject and caches the system volume
 * parameter. PlayAudio and StopAudio both go through GetAudioByHash and then drive that entry's
 * source, so Init must run before either is called.
 */
using UnityEngine;

[System.Serializable]
public class AudioGeneric
{
    public string Hash;
    public AudioClip Clip;
    public bool Loop;
    [Range(0, 1)]
    public float Volume;
    public bool IsSingleMode;
    [HideInInspector]
    public AudioSource Source;
}

public class AudioController : MimelixMonoBehaviour
{

    public static AudioController Instance;
    public AudioGeneric[] Audios;
    [HideInInspector]
    public TemplateUtParameter SystemVolume;

    void Awake()
    {

        Instance = this;
    }

    public void Init()
    {
        for (int i = 0; i < Audios.Length; i++)
        {
            Audios[i].Source = this.gameObject.AddComponent<AudioSource>();
        }
        SystemVolume = GUIWrapper.Instance.ParameterSystemVolumeSound;
    }

    public void PlayAudio(string name)
    {
        var a = GetAudioByHash(name);
        if (a == null) return;
        a.Source.clip = a.Clip;
        // With IsSingleMode set, a sound that is already playing is left alone. Otherwise Play
        // restarts it from the beginning.
        if (a.Source.isPlaying && a.IsSingleMode) return;
        // The entry's Volume is multiplied by the parameter's integer value. Volume 0.6 with a
        // value of 1 plays at 0.6, and a value of 0 silences the clip.
        var volume = a.Volume * SystemVolume.ValueAsInteger;
        a.Source.volume = volume;
        a.Source.loop = a.Loop;
        a.Source.Play();
    }

    public void StopAudio(string name)
    {
        var a = GetAudioByHash(name);
        if (a == null) return;
        a.Source.loop = false;
        a.Source.Stop();
    }


    private AudioGeneric GetAudioByHash(string name)
    {
        // This is a linear search. With duplicate hashes the first entry wins, and an unknown name
        // returns null, which both callers treat as "do nothing".
        for (int i = 0; i < Audios.Length; i++)
        {
            if (Audios[i].Hash == name)
            {
                return Audios[i];
            }
        }

        return null;
    }
	
}
