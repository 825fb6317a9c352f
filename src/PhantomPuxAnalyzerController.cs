/*
 * Tracks blocked pux against phantom pux and gives the blocked share as a whole percentage. Both
 * counts live in PlayerPrefs: each getter rereads the stored int and each setter writes it, so the
 * Add methods read, add and write through storage and the counts outlast the session.
 */
using UnityEngine;

/*
 *  Это калькулятор удачных ходов.
 */
public class PhantomPuxAnalyzerController : MonoBehaviour {

    private const string KEY_BLOCKED_PUX = "KEY_BLOCKED_PUX";
    private const string KEY_PHANTOM_PUX_IN_SESSION = "KEY_PHANTOM_PUX_IN_SESSION";
    private int mCountOfBlockedPux;
    private int mCountOfPhantomPuxInSession;
    
    public int CountOfBlockedPux {
        get {
            // GetInt returns 0 for a missing key, so a fresh install starts at zero.
            mCountOfBlockedPux = PlayerPrefs.GetInt (KEY_BLOCKED_PUX);
            return mCountOfBlockedPux;
        }
        set {
            mCountOfBlockedPux = value;
            PlayerPrefs.SetInt (KEY_BLOCKED_PUX, value);
        }
    }
    
    public int CountOfPhantomPuxInSession {
        get {
            mCountOfPhantomPuxInSession = PlayerPrefs.GetInt (KEY_PHANTOM_PUX_IN_SESSION);
            return mCountOfPhantomPuxInSession;
        }
        set {
            mCountOfPhantomPuxInSession = value;
            PlayerPrefs.SetInt (KEY_PHANTOM_PUX_IN_SESSION, value);
        }
    }

    public void AddCountOfPhantomPuxInSession(int param = 1){
        SetCountOfPhantomPuxInSession(CountOfPhantomPuxInSession + param);
    }

    public void SetCountOfPhantomPuxInSession(int param){
        CountOfPhantomPuxInSession = param;
    }

    public void AddCountOfBlockedPux(int param = 1){
        SetCountOfBlockedPux(CountOfBlockedPux + param);
    }

    public void SetCountOfBlockedPux(int param){
        CountOfBlockedPux = param;
    }


    public int GetPercentOfBlockedPux(){
        if(CountOfBlockedPux == 0 || CountOfPhantomPuxInSession == 0){
            return 0;
        }
        // Integer math truncates: 1 blocked of 3 gives 100 / 3 = 33. The guard above keeps a zero
        // session count from dividing by zero.
        return CountOfBlockedPux * 100 / CountOfPhantomPuxInSession;
    }

    public void ResetCounters(){
        CountOfBlockedPux = 0;
        CountOfPhantomPuxInSession = 0;
    }
}
