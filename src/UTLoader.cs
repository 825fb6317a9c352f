using UnityEngine;
using System;

/**
 * Wrapper around the resource loader.
 */
public static class UTLoader 
{
	/// <summary>
	/// Load the specified file.
	/// </summary>
	/// <param name='file'>
	/// The path of the file.
	/// </param>
	/// <typeparam name='T'>
	/// The type of the returned object.
	/// </typeparam>
	public static T Load<T>(this string file) where T : class
	{
		// Only the six asset types below are loaded; any other T returns null without calling
		// Resources.
		Type type = typeof(T);
		// The 'as' cast returns null when nothing is found at the path.
		if (type == typeof(Texture2D)) return Resources.Load(file, typeof(Texture2D)) as T;
		if (type == typeof(Material)) return Resources.Load(file, typeof(Material)) as T;
		if (type == typeof(AnimationClip)) return Resources.Load(file, typeof(AnimationClip)) as T;
		if (type == typeof(AudioClip)) return Resources.Load(file, typeof(AudioClip)) as T;
		if (type == typeof(TextAsset)) return Resources.Load(file, typeof(TextAsset)) as T;
		if (type == typeof(Sprite)) return Resources.Load(file, typeof(Sprite)) as T;
		return null;
	}
}
