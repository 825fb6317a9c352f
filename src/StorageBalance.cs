/*
 * Keeps a game's tunable parameters as JSON cached in PlayerPrefs and refreshes them from a REST
 * endpoint at most once per seven days. Setup should run before Load so that gameName is part of
 * the request path. Load builds a ParametersGame from the cache at once. With no cache it requests
 * the full set at version 0. With a cache whose check date is missing or more than a week old, it
 * requests changes since the cached version and merges them by id. After each successful download,
 * ReSaveVersion writes the JSON and the current time back.
 */
using MiniJSON;
using System;
using System.Collections.Generic;
using UnityEngine;
using Alvonor.Core;

/// <summary>
/// Storage balance.
/// </summary>
public class StorageBalance : MonoBehaviour, IStorage
{
    private const string PARAMETER_REQUEST = "http://params.example/api/params/update/ver/";
    private const string PARAMETER_REQUEST_GAME = "/game/";
    /// <summary>
    /// PlayerPrefs keys that ReSaveVersion writes and Load reads: the check time as text and the
    /// serialized parameter set.
    /// </summary>
    public const string PARAMETERS_LAST_CHECK_DATE = "parameters.last.save.date";
    public const string LAST_PARAMETERS_JSON = "parameters.last.json";

    /// <summary>
    /// Filled by Setup and appended to every request path; it stays null if Setup has not run.
    /// </summary>
    private string gameName;
    /// <summary>
    /// Guards HasKey, GetValue and SetValue, which report nothing until parametersGame holds data.
    /// </summary>
    private bool isParametersLoaded;
    /// <summary>
    /// The minimum interval between two update requests for an already cached set.
    /// </summary>
    private TimeSpan TIME_SPAN_WEEK = new TimeSpan(7, 0, 0, 0);

    private ParametersGame parametersGame;

    public bool IsParametersLoaded
    {
        get
        {
            return isParametersLoaded;
        }
    }

    public ParametersGame GameParameters
    {
        get
        {
            return parametersGame;
        }
    }

    /// <summary>
    /// Load this instance
    /// </summary>
    public bool Load()
    {
        // Later calls do nothing once loaded. The result is true even while a download is still
        // pending and reads still return null.
        if (!isParametersLoaded)
        {
            if (PlayerPrefs.HasKey(LAST_PARAMETERS_JSON))
            {
                // The cached set is usable right away, before any update request below completes.
                parametersGame = new ParametersGame(PlayerPrefs.GetString(LAST_PARAMETERS_JSON));

                isParametersLoaded = true;

                if (PlayerPrefs.HasKey(PARAMETERS_LAST_CHECK_DATE))
                {
                    // Parses the text ReSaveVersion stored. For example, a save at noon on day 1
                    // gives a deadline of noon on day 8, and only a Load after that requests an
                    // update.
                    DateTime lastCheck = DateTime.Parse(PlayerPrefs.GetString(PARAMETERS_LAST_CHECK_DATE));

                    lastCheck = lastCheck.Add(TIME_SPAN_WEEK);

                    if (DateTime.Now > lastCheck)
                    {
                        RequestUpdateParameters();

                        XLog.Out("Time span ");
                    }
                    else
                    {
                        XLog.Out(" Wait = " + (lastCheck - DateTime.Now).ToString());
                    }
                }
                else
                {
                    // There is a cache but no check time, so an update is requested immediately.
                    RequestUpdateParameters();

                    XLog.Out("no last check date");
                }
            }
            else
            {
                // There is nothing cached, so the whole set is fetched.
                RequestNewParameters();

                XLog.Out("no json version");
            }
        }

        return true;
    }

    /// <summary>
    /// Save this instance
    /// </summary>
    public void Save()
    {
        ReSaveVersion();
    }

    /// <summary>
    /// Requests the new parameters.
    /// </summary>
    private void RequestNewParameters()
    {
        if (Application.internetReachability != NetworkReachability.NotReachable)
        {
            // Version "0" asks for the full set. isParametersLoaded becomes true only inside this
            // callback, so reads return nothing until the response arrives.
            TemplateUtRestApi.Request(PARAMETER_REQUEST + "0" + PARAMETER_REQUEST_GAME + gameName, (response) =>
            {
                parametersGame = new ParametersGame(response);

                isParametersLoaded = true;

                ReSaveVersion();
            });
        }
        else
        {
            // When offline, an empty version 0 set is used and nothing is saved, so the next run
            // with no cache fetches again.
            parametersGame = new ParametersGame();

            isParametersLoaded = true;
        }
    }

    /// <summary>
    /// Requests the update parameters.
    /// </summary>
    private void RequestUpdateParameters()
    {
        if (Application.internetReachability != NetworkReachability.NotReachable)
        {
            // Sends the cached version so the response can hold only changes. When offline,
            // nothing is requested and the old check time stays, so a later Load tries again.
            TemplateUtRestApi.Request(PARAMETER_REQUEST + parametersGame.Version + PARAMETER_REQUEST_GAME + gameName, (response) =>
            {
                parametersGame.AddJsonData(response);

                ReSaveVersion();
            });
        }
    }

    /// <summary>
    /// Saves the parameters and the date of the last check.
    /// </summary>
    private void ReSaveVersion()
    {
        XLog.Out("json = " + parametersGame.GetJsonFormat());

        PlayerPrefs.SetString(LAST_PARAMETERS_JSON, parametersGame.GetJsonFormat());
        // Every call, including the public Save, moves the check time to now and postpones the
        // next update by a week.
        PlayerPrefs.SetString(PARAMETERS_LAST_CHECK_DATE, DateTime.Now.ToString());
    }

    /// <summary>
    /// Setup the specified parameter.
    /// </summary>
    /// <param name="parameter">Parameter.</param>
    public void Setup(IParameter parameter)
    {
            // When a TemplateUtIdentity template exists, its ProductId is prefixed to the
            // parameter name. For example, ProductId "abc" and Name "main" give "abcmain".
            var userRoot = TemplateRoot.Instance.FindTemplate<TemplateUtIdentity>();

            if (userRoot != null)
            {
                gameName = userRoot.ProductId + parameter.Name;
            }
            else
            {
                gameName = parameter.Name.ToString();
            }
        }

    /// <summary>
    /// Haves the key.
    /// </summary>
    /// <returns><c>true</c>, if key was haved, <c>false</c> otherwise.</returns>
    /// <param name="key">Key.</param>
    public bool HasKey(string key)
    {
        if (isParametersLoaded)
        {
            return parametersGame.HasKey(key);
        }

        return false;
    }

    /// <summary>
    /// Gets the value.
    /// </summary>
    /// <returns>The value, or null if not loaded.</returns>
    /// <param name="key">Key.</param>
    public object GetValue(string key)
    {
        if (isParametersLoaded)
        {
            return parametersGame.GetValue(key);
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
        if (isParametersLoaded)
        {
            parametersGame.SetValue(key, value);
        }
    }
}
/// <summary>
/// Holds a version number and a flat list of id, key and string value. It reads and writes the JSON
/// shape {"ver", "collection": [{"id", "key", "value"}]}.
/// </summary>
public class ParametersGame
{
    private const string JSON_VERSION = "ver";
    private const string JSON_COLLECTION = "collection";
    private const string JSON_ID = "id";
    private const string JSON_KEY = "key";
    private const string JSON_VALUE = "value";

    private int version;
    private List<ParameterInGame> parameters;

    public ParametersGame()
    {
        version = 0;

        parameters = new List<ParameterInGame>();
    }
    /// <summary>
    /// Input that does not deserialize to a JSON object gives an empty version 0 set. A missing
    /// "ver" or "collection" entry makes the dictionary indexer throw.
    /// </summary>
    public ParametersGame(string json)
    {
        var list = MiniJSON.Json.Deserialize(json) as Dictionary<string, object>;

        if (list != null)
        {
            version = list[JSON_VERSION].AsInteger();

            var parametersData = list[JSON_COLLECTION] as List<object>;

            parameters = new List<ParameterInGame>();

            foreach (object o in parametersData)
            {
                var collection = (Dictionary<string, object>)o;

                var parameter = new ParameterInGame();

                parameter.Id = collection[JSON_ID].ToString();
                parameter.Key = collection[JSON_KEY].ToString();
                parameter.Value = collection[JSON_VALUE].ToString();

                parameters.Add(parameter);
            }
        }
        else
        {
            parameters = new List<ParameterInGame>();

            version = 0;
        }
    }

    public int Version
    {
        get
        {
            return version;
        }
    }

    public List<ParameterInGame> Parameters
    {
        get
        {
            return parameters;
        }
    }

    public void SetValue(string key, object obj)
    {
        Debug.LogWarning("Not implemented =" + obj);
    }

    public bool HasKey(string key)
    {
        // Matching is exact and case-sensitive on Key.
        return parameters.Exists((x) => x.Key == key);
    }

    /// <summary>
    /// Values are tried as boolean, then integer, then float, then string, so the first matching
    /// kind sets the returned type.
    /// </summary>
    public object GetValue(string key)
    {
        // Find returns the first entry with this key, so when keys repeat the earliest one wins.
        var param = parameters.Find((x) => x.Key == key);

        if (param != null)
        {
            // The checks run in order, so a value accepted by IsBoolean is never tested as a
            // number.
            if (param.Value.IsBoolean())
            {
                return param.Value.AsBoolean().Value;
            }
            else if (param.Value.IsInteger())
            {
                return param.Value.AsInteger().Value;
            }
            else if (param.Value.IsFloat())
            {
                return param.Value.AsFloat().Value;
            }
            else if (param.Value.IsString())
            {
                // Text that passes none of the typed checks is returned as the raw string.
                return param.Value;
            }
            else
            {
                return null;
            }
        }
        else
        {
            return null;
        }
    }

    public string GetJsonFormat()
    {
        var main = new Dictionary<string, object>();

        // The version is written as text. AddJsonData reads it back through int.Parse of its
        // string form.
        main[JSON_VERSION] = version.ToString();

        var outputList = new List<Dictionary<string, object>>();

        foreach (var param in parameters)
        {
            var outParameter = new Dictionary<string, object>();

            outParameter[JSON_ID] = param.Id;
            outParameter[JSON_KEY] = param.Key;
            outParameter[JSON_VALUE] = param.Value;

            outputList.Add(outParameter);
        }

        main[JSON_COLLECTION] = outputList;

        return MiniJSON.Json.Serialize(main);
    }

    /// <summary>
    /// Merges a server response into the current list by Id. Matching entries get their key and
    /// value overwritten, new ids are appended, and entries missing from the response are kept. The
    /// version is replaced by the response's.
    /// </summary>
    public void AddJsonData(string json)
    {
        var list = MiniJSON.Json.Deserialize(json) as Dictionary<string, object>;

        if (list != null)
        {
            version = int.Parse(list[JSON_VERSION].ToString());

            var parametersData = list[JSON_COLLECTION] as List<object>;

            foreach (object o in parametersData)
            {
                var collection = (Dictionary<string, object>)o;

                var paramId = collection[JSON_ID].ToString();

                // The Id is compared by string equality, so ids that differ only in formatting
                // count as distinct entries.
                var parameter = parameters.Find((x) => x.Id == paramId);

                if (parameter != null)
                {
                    parameter.Key = collection[JSON_KEY].ToString();
                    parameter.Value = collection[JSON_VALUE].ToString();
                }
                else
                {
                    parameter = new ParameterInGame();

                    parameter.Id = collection[JSON_ID].ToString();
                    parameter.Key = collection[JSON_KEY].ToString();
                    parameter.Value = collection[JSON_VALUE].ToString();

                    parameters.Add(parameter);
                }
            }
        }
    }
}
/// <summary>
/// A plain holder with every field kept as a string. ParametersGame.GetValue converts Value into a
/// typed result.
/// </summary>
public class ParameterInGame
{
    public ParameterInGame()
    {

    }
    public ParameterInGame(string id, string key, string val)
    {
        Id = id;
        Key = key;
        Value = val;
    }
    public string Id { get; set; }
    public string Key { get; set; }
    public string Value { get; set; }
}
