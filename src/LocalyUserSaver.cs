/*
 * Keeps a best-score-per-name table in Unity PlayerPrefs as one serialized string-to-string
 * dictionary under KEY_FOR_DATA_SAVING, and a user id under KEY_FOR_CURRENT_USER. Most methods
 * reload the dictionary from PlayerPrefs before using it. SaveDataLocaly merges one score and then
 * writes the whole dictionary back. The entry keyed "0" is handled as the zero user's score, which
 * can be checked, read, read-and-cleared, or removed.
 */
using System.Collections.Generic;
using UnityEngine;
using SimpleJSON;

public class LocalyUserSaver
{
    private const string KEY_FOR_CURRENT_USER = "KEY_FOR_CURRENT_USER";
    private const string KEY_FOR_DATA_SAVING  = "KEY_FOR_DATA_SAVING";

    private Dictionary<string, string> dict = new Dictionary<string, string>();

    /// <summary>
    /// Starts as "0" and is overwritten by SaveDictionary on every write.
    /// </summary>
    private string CurrentUser = "0";

    private string ZeroUserName = "0";

    public LocalyUserSaver()
    {
        GetDictionaryFromPlayerPrefs();
    }

    public int GetScore( string name )
    {
        GetDictionaryFromPlayerPrefs();

        if( dict.ContainsKey(name) )
        {
            return int.Parse( dict[name] );
        }
        else
        {
            return 0;
        }
    }

    public bool CheckZeroUser()
    {
        GetDictionaryFromPlayerPrefs();

        if( dict.ContainsKey(ZeroUserName) )
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Unlike GetScore and CheckZeroUser, this does not reload, so it reflects the dictionary as of
    /// this instance's last load or write.
    /// </summary>
    public int GetZeroUserData()
    {
        if( dict.ContainsKey(ZeroUserName) )
        {
            return int.Parse( dict[ZeroUserName] );
        }

        return 0;
    }

    /// <summary>
    /// Also removes the "0" entry and persists the dictionary, so a second call returns 0.
    /// </summary>
    public int GetAndResetZeroUserData()
    {
        if (dict.ContainsKey(ZeroUserName))
        {
            int resutl = int.Parse(dict[ZeroUserName]);
            RemoveZeroUserData();
            return resutl;
        }

        return 0;
    }

    public string GetCurrentUser()
    {
        string temp = PlayerPrefs.GetString( KEY_FOR_CURRENT_USER );

        if( temp != null && temp != string.Empty ) 
        {
            return temp;
        }

        // PlayerPrefs.GetString gives an empty string for an unset key, so no stored id falls back
        // to "0".
        return "0";
    }

    public void SetCurrentUser()
    {
        string temp = Initializator.Instance.IdAndroidUser;

        // Only a non-empty id other than "0" is stored, so this never overwrites a saved id with
        // the zero user.
        if( temp != null && temp != string.Empty && temp != "0" )
        {
            PlayerPrefs.SetString( KEY_FOR_CURRENT_USER, temp );
        }
    }

    public void RemoveZeroUserData()
    {
        dict.Remove( ZeroUserName );

        SaveDictionary();
    }

    public void SaveDataLocaly( string name, string score )
    {
        GetDictionaryFromPlayerPrefs();
        
        if( dict.ContainsKey(name) )
        {
            // An existing name is updated only on a strictly higher score: stored "50" with new
            // "70" becomes "70", but new "30" leaves "50".
            if( int.Parse(dict[name]) < int.Parse(score) )
            {
                dict[name] = score;
            }
        }
        else
        {
            // A new name is added only if no entry already has the identical score string. For
            // example, adding "40" is skipped when another name holds "40", yet the dictionary is
            // still saved.
            if( CheckForSaveResult(score) )
            {
                dict.Add( name, score );
            }
        }   

        SaveDictionary();
    }

    private bool CheckForSaveResult( string score )
    {
        GetDictionaryFromPlayerPrefs();

        if( dict.ContainsValue(score) )
        {
            return false;
        }

        return true;
    }


    private void SaveDictionary()
    {
        // Every write also stores Initializator's id under KEY_FOR_CURRENT_USER, with none of
        // SetCurrentUser's checks.
        CurrentUser = Initializator.Instance.IdAndroidUser;

        PlayerPrefs.SetString( KEY_FOR_CURRENT_USER, CurrentUser );

        string temp = Lib.SerializeToString(dict);
        PlayerPrefs.SetString( KEY_FOR_DATA_SAVING, temp );
    }

    
    private void GetDictionaryFromPlayerPrefs()
    {
        string temp = PlayerPrefs.GetString(KEY_FOR_DATA_SAVING);
        // A missing or empty stored string yields a fresh empty dictionary instead of
        // deserializing.
        if( temp != null && temp != string.Empty )
        {
            dict = Lib.DeserializeString<string, string>(temp);
        }
        else
        {
            dict = new Dictionary<string,string>();
        }
    }
}
