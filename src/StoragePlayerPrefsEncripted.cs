using UnityEngine;

/// <summary>
/// StoragePlayerPrefsEncripted.
/// </summary>
public class StoragePlayerPrefsEncripted : MonoBehaviour, IStorage
{
	#region IStorage
	/// <summary>
	/// Setup the specified parameter.
	/// </summary>
	/// <param name="parameter">Parameter.</param>
	public void Setup(IParameter parameter)
	{
	}

	/// <summary>
	/// Haves the key.
	/// </summary>
	/// <returns><c>true</c>, if key has have, <c>false</c> otherwise.</returns>
	/// <param name="key">Key.</param>
	public bool HasKey(string key)
	{
		return false;
	}

	/// <summary>
	/// Gets the value.
	/// </summary>
	/// <returns>The value.</returns>
	/// <param name="key">Key.</param>
	public object GetValue(string key)
	{
		return null;
	}

	/// <summary>
	/// Sets the value.
	/// </summary>
	/// <param name="key">Key.</param>
	/// <param name="value">Value.</param>
	public void SetValue(string key, object value)
	{
	}
	
	/// <summary>
	/// Load this instance.
	/// </summary>
	public bool Load()
	{
		// Load reports failure, so this storage never counts as loaded.
		return false;
	}
	
	/// <summary>
	/// Save this instance.
	/// </summary>
	public void Save()
	{
	}
	#endregion IStorage
}
