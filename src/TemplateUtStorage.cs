/*
 * Combines several storage components into one IStorage, built from the tag's comma-separated type
 * attribute. Each entry is resolved by reflection as a class whose name is "Storage" followed by
 * that entry, and it is added as a component to this template's game object. An entry may carry a
 * parenthesised argument, which is passed to the new storage's Setup. Reads ask the storages in
 * list order and return the first hit, while writes, loads and saves go to every storage.
 */
using Xtension.Reflection;
using Alvonor.Core;
using System.Collections.Generic;

public class TemplateUtStorage : TemplateBase, IStorage
{
	IStorage mStorage;
	/// <summary>
	/// Child storages in the order they appear in the type attribute; this order decides which
	/// storage answers HasKey and GetValue first.
	/// </summary>
	List<IStorage> storages;
	//---------------------------------------------------------------------------------------------
	public TemplateUtStorage()
    {
    }

    //---------------------------------------------------------------------------------------------
	public override void OnSetup( UTXmlParser.Tag tag )
    {
        Alvonor.Core.XLog.Out( "IT IS START OF TemplateUtStorage __________" );

		UTXmlParser.Attribute type = Tag.FindAttribute( "type" );
		if( type != null )
		{
			storages = new List<IStorage>();

			string storageTypes = type.Value;
			string[] classes = storageTypes.Split(',');
			foreach( string storageType in classes)
			{
				// For example, "Prefs(profile)" is cut at the '(' to give the type StoragePrefs,
				// and the text from the '(' onward, "(profile)", is trimmed of parentheses and
				// spaces to give the argument "profile".
				if(storageType.IndexOf('(') >= 0)
				{
					string typeWithoutReference = storageType.Remove(storageType.IndexOf('('));
					System.Type t = Reflection.GetType("Storage" + typeWithoutReference);
					if( t != null )
					{
						string referenceParam = storageType.Substring(storageType.IndexOf('(')).Trim('(',')',' ');
						IStorage storageInst = gameObject.AddComponent( t ) as IStorage;
						storageInst.Setup(new ParameterBase(referenceParam));
						storages.Add(storageInst);

					}
					else XLog.OutError("No available storage =" + typeWithoutReference);
				}
				else
				{	
					// Entries without parentheses get no Setup call.
					System.Type t = Reflection.GetType("Storage" + storageType);
					if( t != null )
					{
						IStorage storageInst = gameObject.AddComponent( t ) as IStorage;
						storages.Add(storageInst);
					}
					else XLog.OutError("No available storage =" + storageType);

				}
			}
		}

		// Loading runs only after every storage has been created, so each one reads its data as
		// part of setup.
		Load();
    }
	//---------------------------------------------------------------------------------
	public bool HasKey( string key )
	{
		for( int i=0; i<storages.Count; ++i )
		{
			// find a storage that accepts
			if( storages[i].HasKey( key ) )
				return true;
		}
		
		return false;
	}
	//---------------------------------------------------------------------------------
	public object GetValue( string key )
	{
		// The first non-null result wins, so a storage holding null for a key counts as a miss and
		// the search moves on to the next storage.
		for( int i=0; i<storages.Count; ++i )
		{
			object result = storages[i].GetValue(key);
			XLog.Out("storag = "+storages[i] + "   result = " +  result +" key = "+ key);
			if(result != null)
			return result;

		}
		
		return null;
	}
	//---------------------------------------------------------------------------------
	public void SetValue( string key, object value )
	{
		// Every storage receives the write, which keeps them in step whichever one later answers a
		// read.
		foreach( IStorage storageInstance in storages )
		{
			storageInstance.SetValue(key, value);
		}
	}
	//---------------------------------------------------------------------------------
	public bool Load()
	{
		foreach( IStorage storageInstance in storages )
		{
			storageInstance.Load();
		}
		// Returns true whatever the child storages' own Load calls report.
		return true;
	}
	//---------------------------------------------------------------------------------
	public void Save()
	{
		foreach( IStorage storageInstance in storages )
		{
			storageInstance.Save();
		}
	}
	//---------------------------------------------------------------------------------
	public void Setup(IParameter parameter)
	{
	}
}
