/*
 * Init copies two gameplay tracks from GUIWrapper into Music, and must run before PlayRandomMusic
 * plays one chosen uniformly.
 */
using System;
using UnityEngine;

public class MusicController : MimelixMonoBehaviour
{

	public static MusicController Instance;
	public TemplateUtMusic[] Music = new TemplateUtMusic[2];

	public void Init()
	{
		Music[0] = GUIWrapper.Instance.MusicGameplayOne;
		Music[1] = GUIWrapper.Instance.MusicGameplayTwo;
	}

	public void PlayRandomMusic()
	{
		var r = UnityEngine.Random.Range(0, Music.Length);
		Music[r].Play();
	}

	void Awake()
	{
		Instance = this;
	}
}
