using System;
using UnityEngine;

/// <summary>
/// One pending action of a PauseControll queue, due at timer (in Timer.time). Entries are
/// cancelled by their GameObject, so the mono form keeps the mono's GameObject too.
/// </summary>
public class InvokeObject
{
    public MimelixMonoBehaviour Mono;
    public GameObject GameObj;
    public Action InvokeBeviour;
    public float timer;

    public InvokeObject(MimelixMonoBehaviour mono, Action action, float timer)
    {
        Mono = mono;
        GameObj = mono != null ? mono.gameObject : null;
        InvokeBeviour = action;
        this.timer = timer;
    }

    public InvokeObject(GameObject gameObj, Action action, float timer)
    {
        GameObj = gameObj;
        InvokeBeviour = action;
        this.timer = timer;
    }
}
