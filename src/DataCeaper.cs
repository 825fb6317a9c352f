/*
 * Holds a score and a JSON string. Setting Json logs the value through XLog.OutError. The int
 * constructor compares a score with the locally saved best for the Android user id and keeps the
 * higher one. It then syncs the GUI best-score parameter, hides the load dialog and may copy
 * zero-user data into the current user.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Security;

public class DataCeaper
{
    int mScore;
    string mJson;

    public int Score
    {
        get
        {
            return mScore;
        }
        set
        {
            mScore = value;
        }
    }
    public string Json
    {
        get
        {
            return mJson;
        }
        set
        {
            mJson = value;
            // Every assignment, including the one from the string constructor, is logged at error
            // level.
            Alvonor.Core.XLog.OutError(mJson);
        }
    }

    public DataCeaper()
    {
        
    }
    public DataCeaper(string str)
    {
        Json = str;
    }
    public DataCeaper(int score)
    {
        string user = SaveInApp42Template.UserSaver.GetCurrentUser();
        // When the current user already equals the Android id, only the dialog is hidden, so Score
        // stays 0.
        if(user == Initializator.Instance.IdAndroidUser)
        {
            GUIWrapper.Instance.CommandDialogLoadHide.Execute();
            return;
        }
        int m = 0;
        // Only an id other than "0" is saved. Example: saved 120 and score 150 saves "150" and
        // gives m = 150, while score 90 gives m = 120.
        if (score > SaveInApp42Template.UserSaver.GetScore(Initializator.Instance.IdAndroidUser) && Initializator.Instance.IdAndroidUser != "0")
        {
            SaveInApp42Template.UserSaver.SaveDataLocaly(Initializator.Instance.IdAndroidUser, score.ToString());
            m = score;
        }
        else
        {
            m = SaveInApp42Template.UserSaver.GetScore(Initializator.Instance.IdAndroidUser);
        }
        Score = m;

        if (m != GUIWrapper.Instance.ParameterBestScore.ValueAsInteger)
        {
            // The save is reset before the new best is written into the GUI parameter.
            Save2Controller.Instance.RestartAndResetSave();
            GUIWrapper.Instance.ParameterBestScore.Value = m;
        }
        GUIWrapper.Instance.CommandDialogLoadHide.Execute();

        // Zero-user data replaces the current user only when it beats m.
        if(SaveInApp42Template.UserSaver.CheckZeroUser() && SaveInApp42Template.UserSaver.GetZeroUserData() > m)
        {
            SaveInApp42Template.SetZeroUserDataToCurrentUser();
        }
        SaveInApp42Template.UserSaver.SetCurrentUser();
    }

    public void SetZeroUser()
    {
    }
}
