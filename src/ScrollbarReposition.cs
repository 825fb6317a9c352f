/*
 * After each enable, forces the scrollbar to Value every frame for TimeReposition seconds, then
 * leaves it free; disabling stops the forcing at once.
 */
using UnityEngine;
using UnityEngine.UI;

public class ScrollbarReposition : MonoBehaviour {

    public float Value;
    public float TimeReposition = 0.5f;
    public Scrollbar Bar;
    private bool mRepos;

    private void OnEnable () {
        mRepos = true;
        Invoke("OffRepos", TimeReposition);
    }

    private void OnDisable () {
        mRepos = false;
    }

    void Update () {
        if(mRepos){
            Bar.value = Value;
        }
    }

    private void OffRepos () {
        mRepos = false;
    }
}
