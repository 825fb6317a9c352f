/*
 * Hides the pause button whenever a window enables, and shows it when a window disables and no
 * window in the static list still has an active GameObject. Windows join the list at Start and
 * leave it on destroy.
 */
using UnityEngine;
using System.Collections.Generic;

public class PauseButonController : MimelixMonoBehaviour {

    public GameObject PauseButton;

    public static List<PauseButonController> windows = new List<PauseButonController>();

    private void Start() {
        if(!windows.Contains(this)){
            windows.Add(this);
        }
    }

    void OnEnable (){
        PauseButton.SetActive(false);
    }
    void OnDisable (){
        if(windows == null){
            return;
        }
        for (int i = 0; i < windows.Count; i++) {
            if(windows[i].gameObject.activeSelf){
                return;
            }
        }
        PauseButton.SetActive(true);
    }
    void OnDestroy (){
        windows.Remove(this);
    }
}
