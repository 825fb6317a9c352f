/*
 * Timed callback queue driven by the Timer game clock. InvokeTimer stores an action due at
 * Timer.Instance.time plus the delay, and keeps the list sorted by due time. FixedUpdate runs at
 * most about every 0.033 s of real time, and not while Timer is paused. On each pass it runs and
 * removes every entry that is due. The Cancel methods drop pending entries by owner, by owner and
 * action, or all at once.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class PauseControll : MimelixMonoBehaviour
{

    /// <summary>
    /// Kept in ascending due-time order, so FixedUpdate can stop at the first entry that is still
    /// in the future.
    /// </summary>
    [HideInInspector]
    public LinkedList<InvokeObject> invokeObj = new LinkedList<InvokeObject>();
    float mTime = 0.033f;
    float mTimer;
    GameObject[] PausableObject;
    void FixedUpdate()
    {
        if (Timer.Instance.Pause)
        {
            return;
        }

        if (Time.time > mTimer)
        {
            // Schedules the next pass mTime seconds of real time later, independent of the
            // fixed-step rate.
            mTimer = mTime + Time.time;

            var node = invokeObj.First;
            while (node != null)
            {
                // Next is read before the node is removed, so the walk can continue after the
                // removal.
                var nextNode = node.Next;

                if (node.Value.timer > Timer.Instance.time)
                {
                    break;
                }

                if (node.Value.InvokeBeviour == null)
                {
                    invokeObj.Remove(node.Value);
                    node = nextNode;
                    continue;
                }
                node.Value.InvokeBeviour();
                invokeObj.Remove(node.Value);
                node = nextNode;
            }
        }
            
    }

    public void InvokeTimer(MimelixMonoBehaviour mono, Action action, float timeToWait)
    {
        // The due time is on the game clock, so time spent paused does not count toward the delay.
        var taim = timeToWait + GetTime();
        var node = invokeObj.Last;

        // Walks back to the last entry due no later than the new one. For due times 1, 3, 5, a new
        // 3 goes after the existing 3, so equal times run in insertion order; a 0.5 reaches
        // AddFirst.
        while (node != null)
		{
			if (node.Value.timer <= taim)
			{
                invokeObj.AddAfter(node, new InvokeObject(mono, action, taim));
				return;
			}
			node = node.Previous;
		}
        invokeObj.AddFirst(new InvokeObject(mono, action, taim));
    }

    public void InvokeTimer(GameObject gameObj, Action action, float timeToWait)
    {
        var taim = timeToWait + GetTime();
        var node = invokeObj.Last;

        while (node != null)
        {
            if (node.Value.timer <= taim)
            {
                invokeObj.AddAfter(node, new InvokeObject(gameObj, action, taim));
                return;
            }
            node = node.Previous;
        }
        invokeObj.AddFirst(new InvokeObject(gameObj, action, taim));
    }

    public void CancelInvokeTimer(MimelixMonoBehaviour mono)
    {
        var node = invokeObj.First;
        while (node != null)
        {
            var nextNode = node.Next;
            if (node.Value.Mono == mono)
            {
                invokeObj.Remove(node);
            }
            node = nextNode;
        }
    }

    public void CancelInvokeTimer(GameObject gameObj)
    {
        var node = invokeObj.First;
        while (node != null)
        {
            var nextNode = node.Next;
            if (node.Value.GameObj == gameObj)
            {
                invokeObj.Remove(node);
            }
            node = nextNode;
        }
    }

    public void CancelInvokeTimer(GameObject gameObj, Action action)
    {
        var node = invokeObj.First;
        while (node != null)
        {
            var nextNode = node.Next;
            // Delegate equality: the action must be the same method on the same target as when it
            // was scheduled.
            if (node.Value.GameObj == gameObj && action == node.Value.InvokeBeviour)
            {
                invokeObj.Remove(node);
            }
            node = nextNode;
        }
    }

    public void CancelInvokeTimer()
    {
        invokeObj.Clear();
    }

    public float GetTime()
    {
        return Timer.Instance.time;
    }
	
}
