/*
 * Times undo events in seconds and reports the gaps to AnaliticsController. Two self-rescheduling
 * Invoke loops started in Start add one per second to PlayerPrefs-backed timers, one since the
 * last undo and one since start or the fourth undo. AddUndoEvent bumps the stored counter, sends
 * the time since start when the counter reaches exactly 4, then sends the time since the previous
 * undo and restarts that timer.
 */
using UnityEngine;

/*
 *  Это аналитика для калькулятора анализа организации игры, связанной
 *  с подглядыванием или узнаванием подсказки.
 *  Измеряет время от старта игры до 4-го подглядывания
 *  и между соседними подглядываниями
 */
public class UndoTimeDelayAnalyzer : MonoBehaviour {

    private const string KEY_TIMER_OF_DELAY = "KEY_TIMER_OF_DELAY";
    private const string KEY_TIMER_BEETWEEN = "KEY_TIMER_BEETWEEN";
    private const string KEY_COUNTER_OF_UNDO = "KEY_COUNTER_OF_UNDO";
    private int mTimerOfDelay;
    private int mTimerBeetweenStartAnd4Undo;
    private int mCounterOfUndo;


    public int CounterOfUndo {
        get {
            mCounterOfUndo = PlayerPrefs.GetInt (KEY_COUNTER_OF_UNDO);
            return mCounterOfUndo;
        }
        set {
            mCounterOfUndo = value;
            PlayerPrefs.SetInt (KEY_COUNTER_OF_UNDO, value);
        }
    }
    
    public int TimerOfDelay {
        get {
            mTimerOfDelay = PlayerPrefs.GetInt (KEY_TIMER_OF_DELAY);
            return mTimerOfDelay;
        }
        set {
            mTimerOfDelay = value;
            PlayerPrefs.SetInt (KEY_TIMER_OF_DELAY, value);
        }
    }

    public int TimerBeetweenStartAnd4Undo {
        get {
            mTimerBeetweenStartAnd4Undo = PlayerPrefs.GetInt (KEY_TIMER_BEETWEEN);
            return mTimerBeetweenStartAnd4Undo;
        }
        set {
            mTimerBeetweenStartAnd4Undo = value;
            PlayerPrefs.SetInt (KEY_TIMER_BEETWEEN, value);
        }
    }
    
    
    public void AddUndoEvent () {
        // The increment reads the stored count and writes it back through PlayerPrefs.
        CounterOfUndo ++;
        // Equality fires once: later undos pass 4, so this report waits until ResetAnalyzer zeroes
        // the count.
        if(CounterOfUndo == 4){
            AnaliticsController.Instance.SendUndoTimeDelay ("Average time between game start and " + CounterOfUndo + " undo", TimerBeetweenStartAnd4Undo);
            ResetTimerBeetweenStartAnd4Undo ();
        }

        // On the first undo the label reads 0 undo and 1 undo, so the value is the time since
        // start or the last reset.
        AnaliticsController.Instance.SendUndoTimeDelay ("Average time between " + (CounterOfUndo - 1) + " undo and " + CounterOfUndo + " undo", TimerOfDelay);
        ResetTimer ();
    }

    public void ResetAnalyzer ()
    {
        ResetTimer ();
        ResetTimerBeetweenStartAnd4Undo ();
        CounterOfUndo = 0;
    }
    
    private void ResetTimer () {
        TimerOfDelay = 0;
    }

    private void ResetTimerBeetweenStartAnd4Undo () {
        TimerBeetweenStartAnd4Undo = 0;
    }
    
    void Start () {
        // Each tick reschedules itself one second on; Start does not zero the timers, so stored
        // values carry over from earlier runs.
        Invoke ("CountTimer",1);
        Invoke ("CountTimerBeetween",1);
    }


    void CountTimer () {
        TimerOfDelay ++;
        Invoke ("CountTimer",1f);
    }

    void CountTimerBeetween () {
        TimerBeetweenStartAnd4Undo ++;
        Invoke ("CountTimerBeetween",1f);
    }
}
