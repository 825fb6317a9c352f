/*
 * Static bridge between local score storage (UserSaver) and App42 cloud storage. GetData and
 * SetData first set the static user name, email and JSON document string, then run a connectivity
 * check. Their callbacks either reach the App42 user and storage services or fall back to the
 * local score and hide the load dialog. All state is static, so Awake must set Instance and Start
 * must create UserSaver and initialise App42 before GetData or SetData run. GetDocumentCallBack
 * inserts employeeJSON as a new document when a lookup fails.
 */
using UnityEngine;
using SimpleJSON;
using com.shephertz.app42.paas.sdk.csharp;
using com.shephertz.app42.paas.sdk.csharp.storage;
using com.shephertz.app42.paas.sdk.csharp.user;
using stringIdentifiers;

public class SaveInApp42Template : MimelixMonoBehaviour
{
    /// <summary>
    /// Set in Awake and passed to Lib.CheckInternetConnection as the host object.
    /// </summary>
    public static SaveInApp42Template Instance;

    public static DataCeaper MainData;

    public static string GetUserName = "11111";
    public static string SetUserName = "11111";
    public static string pwd = "default";
    public static string emailId = "11111@pux.rd";
    public static string SetEmailId = "11111@pux.rd";

    public static JSONClass json = new JSONClass();

    public static StorageService storageService;

    public static ServiceAPI serviceAPI;
    public static UserService userServise;

    public static string dbName = "test";
    public static string collectionName = "Nomal mode";

    /// <summary>
    /// Document body sent to storage, whose "name" is also the key for UpdateDocumentByKeyValue.
    /// GetData, SetData and SetZeroUserDataToCurrentUser rebuild it.
    /// </summary>
    public static string employeeJSON = "{\"name\":\"11111\",\"score\":0}";
    public static string SetEmployeeJSON = "{\"name\":\"11111\",\"score\":0}";

    public static LocalyUserSaver UserSaver;

    

    void Awake()
    {
        Instance = this;
    }

    void Start()
    {
        UserSaver = new LocalyUserSaver();        
        // App42API.Initialize has to run before the Build*Service calls in SetUserData and
        // GetUser.
        App42API.Initialize("YOUR_APP42_API_KEY", "YOUR_APP42_SECRET_KEY");
        App42Log.SetDebug(true);
    }

    
    public static void GetData(string userName)
    {
        // A name of "0" or empty keeps the previous name, email and JSON, which start as "11111".
        if(userName != "0" && userName != string.Empty)
        {
            GetUserName = userName;
            emailId = userName + "@pux.rd";
            employeeJSON = "{\"name\":\"" + userName + "\",\"score\":0}";
        }

        // The connection result goes to CreateUserChecking.
        Lib.CheckInternetConnection(Instance, CreateUserChecking);       
    }

    public static void SetData(string userName, int score)
    {
        // The timer is paused and the dialog shown only for a real Android id, the same condition
        // that guards the network check below.
        if (Initializator.Instance.IdAndroidUser != "0")
        {
            Timer.Instance.SetPause(true);
            GUIWrapper.Instance.CommandDialogLoadShow.Execute();
        }
        int m = 0;
        // The higher score is saved locally. Example: saved 200 and score 250 stores "250" and
        // gives m = 250.
        if (score > UserSaver.GetScore(userName))
        {
            UserSaver.SaveDataLocaly(userName, score.ToString());
            m = score;
        }
        else
        {
            m = UserSaver.GetScore( Initializator.Instance.IdAndroidUser);
        }

        if (userName != string.Empty && userName != "0")
        {
            GetUserName = userName;
            emailId = userName + "@pux.rd";
        }
        
        // Built from GetUserName even when userName was "0", so the last valid name is reused.
        // Example: name "abc" and m 250 give {"name":"abc","score":250}.
        employeeJSON = "{\"name\":\"" + GetUserName + "\",\"score\":" + m + "}";
        Debug.Log("{\"name\":\"" + GetUserName + "\",\"score\":" + m + "}");

        // Without a real id, no remote update runs and the dialog was never shown.
        if (Initializator.Instance.IdAndroidUser != "0")
        {
            Lib.CheckInternetConnection(Instance, SetUserDataChecking);
        }
    }

    /// <summary>
    /// Rebuilds both services, then updates the document whose "name" equals GetUserName with
    /// employeeJSON. UpdateDocumentCallBack handles the result.
    /// </summary>
    public static void SetUserData()
    {
        userServise = App42API.BuildUserService();
        storageService = App42API.BuildStorageService();

        storageService.UpdateDocumentByKeyValue(dbName, collectionName, "name", GetUserName, employeeJSON, new UpdateDocumentCallBack());
    }

    static public void GetUser()
    {
        userServise = App42API.BuildUserService();
        storageService = App42API.BuildStorageService();
        // GetUserCallBack decides what follows the lookup.
        userServise.GetUser(GetUserName, new GetUserCallBack());
    }

    /// <summary>
    /// When offline or the name is "0", reads the local best for the Android id, resets the save
    /// and updates the GUI best score if they differ, then hides the dialog.
    /// </summary>
    static void CreateUserChecking(bool isConnected)
    {
        if (isConnected && GetUserName != "0")
        {
            GetUser();
        }
        else
        {
            int m = 0;
            m = UserSaver.GetScore(Initializator.Instance.IdAndroidUser);
            if (m != GUIWrapper.Instance.ParameterBestScore.ValueAsInteger)
            {
                Save2Controller.Instance.RestartAndResetSave();
                GUIWrapper.Instance.ParameterBestScore.Value = m;
            }
            GUIWrapper.Instance.CommandDialogLoadHide.Execute();
        }
    }

    public static void SetZeroUserDataToCurrentUser()
    {
        // Runs only when zero-user data exists. The zero-user score goes into the JSON and GUI,
        // the zero data is removed, and then the document is pushed.
        if (UserSaver.CheckZeroUser())
        {
            employeeJSON = "{\"name\":\"" + GetUserName + "\",\"score\":" + UserSaver.GetZeroUserData() + "}";
            int m = UserSaver.GetZeroUserData();
            Save2Controller.Instance.RestartAndResetSave();
            GUIWrapper.Instance.ParameterBestScore.Value = m;
            UserSaver.RemoveZeroUserData();
            SetUserData();
        }
    }

    static void SetUserDataChecking(bool isConnected)
    {
        // When offline, the timer is unpaused only if the main camera's depth is negative, but the
        // dialog is hidden either way.
        if (isConnected && GetUserName != "0")
        {
            SetUserData();
        }
        else
        {
            if (Camera.main.depth < 0)
                Timer.Instance.SetPause(false);

            GUIWrapper.Instance.CommandDialogLoadHide.Execute();
        }
    }
}

/// <summary>
/// Callback for an App42 document lookup.
/// </summary>
public class GetDocumentCallBack : App42CallBack
{
    public void OnSuccess(object response)
    {
        Alvonor.Core.XLog.OutError("Find document, try to get data");
        Storage storage = (Storage)response;
        JsonDocumentReader employeeObj = new JsonDocumentReader(storage.GetJsonDocList());
        
    }

    public void OnException(System.Exception e)
    {
        Alvonor.Core.XLog.OutError("Can't find document, creating new document");
        // Uses the static storageService, so SetUserData or GetUser must have built it first.
        SaveInApp42Template.storageService.InsertJSONDocument(SaveInApp42Template.dbName, SaveInApp42Template.collectionName, SaveInApp42Template.employeeJSON, new CreateDocumentCallBack());
        
    }
}
