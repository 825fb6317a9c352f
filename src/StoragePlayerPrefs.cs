using UnityEngine;

/// <summary>
/// Storage player prefs.
/// </summary>
public class StoragePlayerPrefs : MonoBehaviour, IStorage
{
	/// <summary>
	/// A missing int or float is marked by this sentinel, so a stored value equal to it reads as
	/// absent.
	/// </summary>
	const int DEFAULT_INT=int.MinValue+1;
	const int DEFAULT_FLOAT=int.MinValue+1;
	const string DEFAULT_STRING=@"";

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
	/// Haves the key.
	/// </summary>
	/// <returns><c>true</c>, if key was haved, <c>false</c> otherwise.</returns>
	/// <param name="key">Key.</param>
	public bool HasKey(string key)
	{
		return PlayerPrefs.HasKey(key);
	}
	
	/// <summary>
	/// Gets the value.
	/// </summary>
	/// <returns>The value, or null if none is stored.</returns>
	/// <param name="key">Key.</param>
	public object GetValue(string key)
	{
		// Ints are tried first, then floats, then strings, since PlayerPrefs does not keep the
		// type of a key.
		var resultInt=PlayerPrefs.GetInt(key, DEFAULT_INT);
		
		if (resultInt!=DEFAULT_INT)
		{
			return resultInt;
		}
		
		var resultFloat=PlayerPrefs.GetFloat(key, DEFAULT_FLOAT);
		
		
		if (resultFloat!=DEFAULT_FLOAT)
		{
			return resultFloat;
		}
		
		var resultString=PlayerPrefs.GetString(key, DEFAULT_STRING);
		
		// An empty stored string counts as no value and gives null.
		if (resultString!=DEFAULT_STRING)
		{
			if (resultString.IsBoolean())
			{
				// Booleans are saved as strings by SetValue and turned back into booleans here.
				return resultString.AsBoolean();
			}
			else
			{
				return resultString;
			}
		}
		
		return null;
	}

	/// <summary>
	/// Sets the value.
	/// </summary>
	/// <param name="key">Key.</param>
	/// <param name="value">Value.</param>
	public void SetValue(string key, object value)
	{
		mSaved=false;
		
		// Values of any other type are ignored without a write, but still mark the store as
		// unsaved.
		if (value is int)
		{
			PlayerPrefs.SetInt(key, (int)value);
		}
		else if (value is float)
		{
			PlayerPrefs.SetFloat(key, (float)value);
		}
		else if (value is bool || value is string)
		{
			PlayerPrefs.SetString(key, value.ToString());
		}
		else if (value is long)
		{
			////not possible to use SetInt, ref limit
			PlayerPrefs.SetString(key, value.ToString());
		}
	}

	/// <summary>
	/// Load this instance.
	/// </summary>
	public bool Load()
	{
		return true;
	}
	
	/// <summary>
	/// Save this instance.
	/// </summary>
	public void Save()
	{
		if (mSaved)
		{
			return;
		}
		PlayerPrefs.Save();
		mSaved=true;
	}
	#endregion IStorage
	
	#region MonoBehaviour
	/// <summary>
	/// Raises the application pause event.
	/// </summary>
	/// <param name="pauseStatus">If set to <c>true</c> pause state.</param>
	private void OnApplicationPause(bool pauseStatus)
	{
		// Saving on pause, quit, disable and destroy keeps changes if the app is killed in the
		// background; the mSaved check stops repeated writes.
		Save();
	}
	
	/// <summary>
	/// Raises the application quit event.
	/// </summary>
	private void OnApplicationQuit()
	{
		Save();
	}

	/// <summary>
	/// Raises the destroy event.
	/// </summary>
	private void OnDestroy()
	{
		Save();
	}

	/// <summary>
	/// Raises the disable event.
	/// </summary>
	private void OnDisable()
	{
		Save();
	}
	#endregion MonoBehaviour

	/// <summary>
	/// Setup the specified parameter.
	/// </summary>
	/// <param name="parameter">Parameter.</param>
	public void Setup(IParameter parameter)
	{
		this.parameter=parameter;
	}
}
