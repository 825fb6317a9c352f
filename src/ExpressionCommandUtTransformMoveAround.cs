/*
 * Moves a root GameObject by the negated world position of a second GameObject, both found by
 * name, either at once or smoothly over time. OnExecute picks an overload by argument count. The
 * two-argument form translates immediately, while the three- and four-argument forms spawn a
 * temporary GameObject that carries a MoveTweener. The tweener records its start and end positions
 * once in Setup. Each frame it then lerps the root by an interpolated fraction, and it destroys
 * its own host once that fraction reaches exactly 1.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Alvonor.Core;

// ut transform move around <current point> <target point> ..
public class ExpressionCommandUtTransformMoveAround : ExpressionCommand
{
    public ExpressionCommandUtTransformMoveAround() {}

    protected override void OnExecute(IEnumerable<IParameter> input, IParameter result)
    {
        // Two arguments move instantly, three add a duration, and four add a delay before that
        // duration; any other count only logs an error.
        switch (input.Count())
        {
            case 2:
                TransformMoveAround(input.ElementAt(0).ValueAsString, input.ElementAt(1).ValueAsString);
                break;
            case 3:
                TransformMoveAround(input.ElementAt(0).ValueAsString, input.ElementAt(1).ValueAsString, input.ElementAt(2).ValueAsFloat);
                break;
            case 4:
                TransformMoveAround(input.ElementAt(0).ValueAsString, input.ElementAt(1).ValueAsString, input.ElementAt(2).ValueAsFloat, input.ElementAt(3).ValueAsFloat);
                break;
            default:
                XLog.OutError(string.Format("ExpressionCommandUtTransformMoveAround '{0}' has incorrect parameters", name));
                break;
        }
    }

    // ut transform move around
    // - rootGameObjectName
    // - translateGameObjectName
    public void TransformMoveAround(string rootGameObjectName, string translateGameObjectName)
    {
        // get objects
        GameObject r = GameObject.Find(rootGameObjectName);
        // GameObject.Find returns null when no active object has the name, and the check below
        // catches that.
        GameObject t = GameObject.Find(translateGameObjectName);
        // If either object is missing, the call stops, and the message names the root when both
        // are missing. Otherwise Translate moves the root along its own axes (Unity's default
        // space), while the tweened overloads set world position.
        if (r == null || t == null)
        {
            XLog.OutError(string.Format("ExpressionCommandUtTransformMoveAround '{0}' can't find object: {1}", name, r == null ? rootGameObjectName : translateGameObjectName));
            return;
        }

        // make movement
        r.transform.Translate(new Vector3(0, 0, 0) - t.transform.position);
    }

    // ut transform move around
    // - rootGameObjectName
    // - translateGameObjectName
    // - time
    public void TransformMoveAround(string rootGameObjectName, string translateGameObjectName, float time)
    {
        // Delegates with a zero delay, which Setup takes as the no-delay case.
        TransformMoveAround(rootGameObjectName, translateGameObjectName, 0.0f, time);
    }

    // ut transform move around
    // - rootGameObjectName
    // - translateGameObjectName
    // - delay
    // - time
    public void TransformMoveAround(string rootGameObjectName, string translateGameObjectName, float delay, float time)
    {
        // get objects
        GameObject r = GameObject.Find(rootGameObjectName);
        GameObject t = GameObject.Find(translateGameObjectName);
        if (r == null || t == null)
        {
            XLog.OutError(string.Format("ExpressionCommandUtTransformMoveAround '{0}' can't find object: {1}", name, r == null ? rootGameObjectName : translateGameObjectName));
            return;
        }

        // make movement
        GameObject tweener = new GameObject("MoveTweener");
        // Each call makes a new host object, which the tweener destroys when done; root and target
        // are left in place.
        MoveTweener mover = tweener.AddComponent<MoveTweener>();
        // Setup must follow AddComponent directly, because Update does nothing until Setup sets
        // mStarted.
        mover.Setup(r, t, delay, time);
    }
    
    /// <summary>
    /// Holds one call's animation state; only the positions captured in Setup drive the path.
    /// </summary>
    private class MoveTweener : MonoBehaviour
    {
        private GameObject mRoot;
        private GameObject mMove;
        private Vector3 mFrom;
        private Vector3 mTo;
        private float mDelay;
        private float mTime;
        private bool mStarted;
        private UTIInterpolator mIntepolator = new UTSplineInterpolator();

        public void Setup(GameObject root, GameObject move, float delay , float time)
        {
            mRoot = root;
            mMove = move;
            mFrom = mRoot.transform.position;
            // The target is the start shifted by minus the second object's world position. For
            // example, root at (5,0,0) and move at (2,1,0) give mTo (3,-1,0). Positions are read
            // only here, so later motion of either object does not change the path.
            mTo = (mRoot.transform.position + (new Vector3(0,0,0) - move.transform.position));
            mDelay = delay;
            mTime = time;
            
            // Keys pair a time with a fraction: flat 0 up to now, then rising to 1 after time
            // seconds. With a delay the rise starts later, so at Time.time 10 with delay 2 and
            // time 3 the fraction holds 0 until 12 and reaches 1 at 15.
            if (delay == 0.0f)
            {
                mIntepolator.Add(0.0f, 0.0f);
                mIntepolator.Add(Time.time, 0.0f);
                mIntepolator.Add(Time.time + time, 1.0f);
            }
            else
            {
                mIntepolator.Add(0.0f, 0.0f);
                mIntepolator.Add(delay, 0.0f);
                mIntepolator.Add(Time.time + delay, 0.0f);
                mIntepolator.Add(Time.time + delay + time, 1.0f);
            }
            mStarted = true;
        }
        
        void Update()
        {
            if (!mStarted) return;

            // The curve is sampled at the current game time; Vector3.Lerp clamps the fraction to
            // 0..1, so the root never passes mFrom or mTo.
            float p = mIntepolator.Interpolatate(Time.time);
            mRoot.transform.position = Vector3.Lerp(mFrom, mTo, p);

            // Cleanup needs the curve to return exactly 1, and it destroys the host object, not
            // the root.
            if (p == 1.0f)
            {
                Destroy(this.gameObject);
            }
        }
    }
}
