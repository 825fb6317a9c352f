using UnityEngine;
using System.Xml.Serialization;

/// <summary>
/// Every instance registers itself with MimelixMain when constructed, and starts with updates
/// disabled.
/// </summary>
public abstract class MimelixObject
{
    bool enableElementUpdate;

    public MimelixObject()
    {
        MimelixMain.Instance.AddGameElement(this);
    }

    public void SetEnableElemmentUpdate()
    {
        enableElementUpdate = true;
    }

	public void SetDisableElementUpdate()
	{
		enableElementUpdate = false;
	}

    /// <summary>
    /// Update only runs after SetEnableElemmentUpdate has been called.
    /// </summary>
    public void UpdateEvent()
    {
        if (enableElementUpdate == false)
        {
            return;
        }
        Update();
    }

    public abstract void Update();

}
