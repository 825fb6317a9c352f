/*
 * Keeps a cached VersionGames list in PlayerPrefs and refreshes it from a REST endpoint.
 * GetVersion runs on its first call or after ForceUpdate. With saved JSON, it loads that and
 * requests updates for the saved version when the last check is a week old or missing; with
 * nothing saved, it requests the full list from version 0. Each response is saved with the current
 * time. Saved data counts as loaded before any update response arrives, so callers read the cached
 * list meanwhile.
 */
using System;
using System.Text;

using UnityEngine;
using UTXmlParser;

public class TemplateUtMoreGames : TemplateBase
{
    public const string VERSION_LAST_CHECK_DATE = "version.last.save.date";
    public const string LAST_VERSION_JSON = "version.last.json";
    public const string VERSION_REQUEST = "http://dev.moregames.example/api/getupdate/ver/";
    bool isVersionGamesLoaded;
    VersionGames versionGames;

    /// <summary>
    /// The minimum interval between update checks.
    /// </summary>
    TimeSpan TIME_SPAN_WEEK = new TimeSpan(7, 0, 0, 0);

    public TemplateUtMoreGames()
    {
    }

    public bool IsGamesVersionLoaded {
        get { return isVersionGamesLoaded; }
    }

    public VersionGames GamesVersion {
        get { return versionGames; }
    }

    public void GetVersion()
    {
        if (!isVersionGamesLoaded) {
            if (PlayerPrefs.HasKey(LAST_VERSION_JSON)) {//////Есть локальная версия
                versionGames = new VersionGames(PlayerPrefs.GetString(LAST_VERSION_JSON));
                isVersionGamesLoaded = true;
                if (PlayerPrefs.HasKey(VERSION_LAST_CHECK_DATE)) {// ест дата обнов
                    // The saved date is local time written by ReSaveVersion; adding a week gives
                    // the earliest moment for the next check.
                    var dateTime = DateTime.Parse(PlayerPrefs.GetString(VERSION_LAST_CHECK_DATE));
                    dateTime = dateTime.Add(TIME_SPAN_WEEK);
                    if (DateTime.Now > dateTime) {
                        RequestUpdateVersion();
                    //////!!!! Обновить
                        Alvonor.Core.XLog.Out("Time span ");
                    } else {
                        Alvonor.Core.XLog.Out(" Wait = " + (dateTime - DateTime.Now));
                    } 
                } else {// нет даты обновы
                        ////// обновить в любом случае
                    RequestUpdateVersion();
                    Alvonor.Core.XLog.Out("no last check date");
                }


            } else {/////////нет локальной версии
                RequestNewVersion();
                Alvonor.Core.XLog.Out("no json version");
            }
        }
    }

    private void RequestNewVersion()
    {

        if (Application.internetReachability != NetworkReachability.NotReachable) { 
           TemplateUtRestApi.Request(VERSION_REQUEST + "0", response => {
              versionGames = new VersionGames(response);            
                // Loaded is set only when the response arrives, so IsGamesVersionLoaded stays
                // false while the request is pending.
                isVersionGamesLoaded = true;
                ReSaveVersion();        
        });
    }else {
           // no network
         
            versionGames = new VersionGames();
            // Offline with nothing saved, an empty list counts as loaded but nothing is written to
            // PlayerPrefs, so a later run asks the server again.
            isVersionGamesLoaded = true;
        }     
    }

    private void RequestUpdateVersion()
    {
        if (Application.internetReachability != NetworkReachability.NotReachable) {
            TemplateUtRestApi.Request(VERSION_REQUEST + versionGames.Version, response => {
                // The response is merged into the existing list rather than replacing it.
                versionGames.AddJsonData(response);
                ReSaveVersion();
            });
        }

    }

    private void ReSaveVersion()
    {
            Alvonor.Core.XLog.Out("json = " + versionGames.GetJsonFormat());
            PlayerPrefs.SetString(LAST_VERSION_JSON, versionGames.GetJsonFormat());
            PlayerPrefs.SetString(VERSION_LAST_CHECK_DATE, DateTime.Now.ToString());       
    }

    public void ForceUpdate()
    {
        // Clearing the check date makes the next GetVersion request an update at once, provided
        // saved JSON exists.
        PlayerPrefs.DeleteKey(VERSION_LAST_CHECK_DATE);
        isVersionGamesLoaded = false;
        
    }
}
