/*
 * Extension helpers that run actions through a MonoBehaviour's coroutines, either once after a
 * delay or repeatedly at a fixed interval for a total time, stop them, and sort the screen's
 * aspect ratio into four bands.
 */
using UnityEngine;
using System.Collections;
using System;

#region UTULITY COROUTINE
public static class UTCoroutine
{
    public enum ScreenSize { Res16to9 ,Res16to10 , Res4to3,Res3to2 }

    #region INVOKERS
    #region DELAYS
    public static Coroutine DelayInvoke(this MonoBehaviour mono, Action action, float delay){
        return mono.StartCoroutine(DelayInvoke(action,delay));
    }
    private static IEnumerator DelayInvoke(Action action, float delay)
    {
        yield return new WaitForSeconds(delay);
        action();
    }
    #endregion
    #region STOP
    /// <summary>
    /// Stopping goes through the same MonoBehaviour that started the coroutine.
    /// </summary>
    public static void StopInvoke(this MonoBehaviour mono, Coroutine coroutine){
        mono.StopCoroutine(coroutine);
    }

    public static void StopAllInvokes(this MonoBehaviour mono){
        mono.StopAllCoroutines();
    }
    #endregion
    #region REPEAT NO CYCLED
    public static Coroutine UpdateInvoke(this MonoBehaviour mono,Action update, float deltaTime, float allTime){
        return mono.StartCoroutine(UpdateInvoke(update,deltaTime,allTime));
    }
    private static IEnumerator UpdateInvoke(Action update, float deltaTime, float allTime){
        float currentTime = 0;
        // Time advances by the nominal step, giving about ceil(allTime/deltaTime) calls: allTime 1
        // and deltaTime 0.3 call update four times, and a zero step never ends.
        while(currentTime < allTime){
            yield return new WaitForSeconds(deltaTime);
            update();
            currentTime += deltaTime;
        }
    }
    #endregion
    #endregion


    public static ScreenSize GetScreenSize(this TemplateBase tBbase)
    {
        float ratio = (float)Screen.width / (float)Screen.height;
        // Bands by width over height: 1024x768 (1.33) is 4:3, 1.5 is 3:2, 1.6 is 16:10, and
        // 1920x1080 (1.78) is 16:9.
        if (ratio < 1.34f)
        {
            return ScreenSize.Res4to3;
        }
        else if (ratio < 1.52f)
        {
            return ScreenSize.Res3to2;
        }
        else if (ratio < 1.61f)
        {
            return ScreenSize.Res16to10;
        }
        else
        {
            return ScreenSize.Res16to9;
        }
    }
}
#endregion
