/*
 * Publishes the last instance to run Awake through the static Instance field and sets ClosesWindow
 * to true in Start.
 */
using UnityEngine;
using GooglePlayGames;
using GooglePlayGames.BasicApi;
using UnityEngine.UI;
using SimpleJSON;

public class PlayGamesServicesActivating : MimelixMonoBehaviour {

    public static PlayGamesServicesActivating Instance;
    public bool ClosesWindow;

    private void Awake() {
        Instance=this;
    }

    void Start() {
        ClosesWindow = true;
    }
}
