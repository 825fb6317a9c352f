using UnityEngine;

/// <summary>
/// Storage I cloud player prefs.
/// </summary>
public class StorageICloudPlayerPrefs : MonoBehaviour, IStorage
{
	/// <summary>
	/// This sentinel marks a missing int; a stored int equal to it cannot be told apart from no
	/// value.
	/// </summary>
	const int DEFAULT_INT=int.MinValue+1;
	const int DEFAULT_FLOAT=int.MinValue+1;
	const string DEFAULT_STRING=@"";
	
	/// <summary>
	/// True when nothing has changed since the last save, so Save can skip writing.
	/// </summary>
	bool mSaved;
	IParameter parameter;

	/// <summary>
	/// Gets the parameter.
	/// </summary>
	/// <value>The parameter.</value>
	public IParameter Parameter
	{
		get
		{
			return parameter;
		}
	}
	
	#region IStorage
	/// <summary>
	/// Load this instance.
	/// </summary>
	public bool Load()
	{
		// ICloudSync does nothing, so Load only reports success.
		ICloudSync();

		return true;
	}
	
	/// <summary>
	/// Save this instance.
	/// </summary>
	public void Save()
	{
		// Repeated Save calls with no SetValue in between write nothing.
		if (mSaved)
		{
			return;
		}

		PlayerPrefs.Save();
		
		ICloudSync();

		mSaved=true;
	}

	/// <summary>
	/// Haves the key.
	/// </summary>
	/// <param name="key">Key.</param>
	public bool HasKey(string key)
	{
		return PlayerPrefs.HasKey(key);
	}

	/// <summary>
	/// Setup the specified parameter.
	/// </summary>
	/// <param name="parameter">Parameter.</param>
	public void Setup(IParameter parameter)
	{
		this.parameter=parameter;
	}

	/// <summary>
	/// Gets the value.
	/// </summary>
	/// <param name="key">Key.</param>
	public object GetValue(string key)
	{
		// Values are never read through this storage; HasKey alone reads PlayerPrefs.
		return null;
	}
	
	/// <summary>
	/// Sets the value.
	/// </summary>
	/// <param name="key">Key.</param>
	/// <param name="value">Value.</param>
	public void SetValue(string key, object value)
	{
		// The value is not stored; only the next Save is made to write again.
		mSaved=false;
	}
	#endregion IStorage

	/// <summary>
	/// I cloud sync
	/// </summary>
	public static void ICloudSync()
	{
	}

	/// <summary>
	/// I cloud haves the key.
	/// </summary>
	/// <returns><c>true</c>, if cloud haves the key, <c>false</c> otherwise.</returns>
	/// <param name="key">Key.</param>
	public static bool ICloudHasKey(string key)
	{
		return false;
	}

	/// <summary>
	/// Sets the I cloud.
	/// </summary>
	/// <param name="key">Key.</param>
	/// <param name="value">Value.</param>
	public static void SetICloud(string key, int value)
	{
	}

	/// <summary>
	/// Sets the I cloud.
	/// </summary>
	/// <param name="key">Key.</param>
	/// <param name="value">Value.</param>
	public static void SetICloud(string key, float value)
	{
	}

	/// <summary>
	/// Sets the I cloud.
	/// </summary>
	/// <param name="key">Key.</param>
	/// <param name="value">Value.</param>
	public static void SetICloud(string key, string value)
	{
	}
	
	/// <summary>
	/// Sets the I cloud.
	/// </summary>
	/// <param name="key">Key.</param>
	/// <param name="value">Value.</param>
	public static void SetICloud(string key, bool value)
	{
	}
	
	/// <summary>
	/// Gets the I cloud bool.
	/// </summary>
	/// <returns>The I cloud bool.</returns>
	/// <param name="key">Key.</param>
	public static bool GetICloudBool(string key)
	{
		return false;
	}

	/// <summary>
	/// Gets the I cloud int.
	/// </summary>
	/// <returns>The I cloud int.</returns>
	/// <param name="key">Key.</param>
	public static int GetICloudInt(string key)
	{
		return 0;
	}
	
	/// <summary>
	/// Gets the I cloud float.
	/// </summary>
	/// <returns>The I cloud float.</returns>
	/// <param name="key">Key.</param>
	public static float GetICloudFloat(string key)
	{
		return 0f;
	}
	
	/// <summary>
	/// Gets the I cloud string.
	/// </summary>
	/// <returns>The I cloud string.</returns>
	/// <param name="key">Key.</param>
	public static string GetICloudString(string key)
	{
		return string.Empty;
	}
}
