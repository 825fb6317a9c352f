/*
 * Scales a root GameObject uniformly about the world position of a second, named GameObject,
 * either at once or animated over time. OnExecute chooses by argument count. Three arguments apply
 * the scale directly through UTTransform.ScaleAround, and four spawn a temporary host with a
 * ScaleTweener. The tweener builds a curve from the root's current x scale to the target. It
 * reapplies the interpolated scale around the pivot each frame and destroys its host when the
 * value equals the target.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Alvonor.Core;

// ut transform scale around <rootGameObject> <scaleGameObject> <scale> <time>
public class ExpressionCommandUtTransformScaleAround : ExpressionCommand
{
    public ExpressionCommandUtTransformScaleAround() {}

    protected override void OnExecute(IEnumerable<IParameter> input, IParameter result)
    {
        // Three arguments scale immediately and four add a duration; the scale value is used on
        // all three axes.
        switch (input.Count())
        {
            case 3:
                TransformScaleAround(input.ElementAt(0).ValueAsString, input.ElementAt(1).ValueAsString, input.ElementAt(2).ValueAsFloat);
                break;
            case 4:
                TransformScaleAround(input.ElementAt(0).ValueAsString, input.ElementAt(1).ValueAsString, input.ElementAt(2).ValueAsFloat, input.ElementAt(3).ValueAsFloat);
                break;   
            default:
                XLog.OutError(string.Format("ExpressionCommandUtTransformScaleAround '{0}' has incorrect parameters", name));
                break;
        }
    }

    // ut transform scale around <gameObject> <scale>
    // - rootGameObjectName
    // - scaleGameObjectName
    // - scale
    public void TransformScaleAround(string rootGameObjectName, string scaleGameObjectName, float scale)
    {
        // get objects
        GameObject r = GameObject.Find(rootGameObjectName);
        GameObject s = GameObject.Find(scaleGameObjectName);
        // A missing object ends the call with an error, which names the root if both are missing.
        if (r == null || s == null)
        {
            XLog.OutError(string.Format("ExpressionCommandUtTransformScaleAround '{0}' can't find object: {1}", name, r == null ? rootGameObjectName : scaleGameObjectName));
            return;
        }
        
        // make scale
        UTTransform.ScaleAround(r.transform, s.transform.position, new Vector3(scale, scale, scale));
    }

    // ut transform scale around <gameObject> <scale> <time>
    // - rootGameObjectName
    // - scaleGameObjectName
    // - scale
    // - time
    public void TransformScaleAround(string rootGameObjectName, string scaleGameObjectName, float scale, float time)
    {
        // get objects
        GameObject r = GameObject.Find(rootGameObjectName);
        GameObject s = GameObject.Find(scaleGameObjectName);
        if (r == null || s == null)
        {
            XLog.OutError(string.Format("ExpressionCommandUtTransformScaleAround '{0}' can't find object: {1}", name, r == null ? rootGameObjectName : scaleGameObjectName));
            return;
        }
        
        // make scale tween
        GameObject tweener = new GameObject("ScaleTweener");
        // Each call gets a fresh host, which the tweener destroys once the target scale is
        // reached.
        ScaleTweener scaler = tweener.AddComponent<ScaleTweener>();
        scaler.Setup(r, s, scale, time);
    }
    
    /// <summary>
    /// Holds one call's animation state; only the root's x scale is read as the start, so a
    /// non-uniform root starts from its x value.
    /// </summary>
    private class ScaleTweener : MonoBehaviour
    {
        private GameObject mRoot;
        private GameObject mScale;
        private float mTargetScale;
        private float mTime;
        private bool mStarted;
        private UTIInterpolator mIntepolator = new UTSplineInterpolator();
        
        public void Setup(GameObject root, GameObject scale, float targetScale, float time)
        {
            mRoot = root;
            mScale = scale;
            mTargetScale = targetScale;
            mTime = time;
            
            // Keys hold the current x scale from time 0 to now, then move to the target by
            // Time.time + time. For example, x 1, target 2 and time 4 at Time.time 10 give 1 at 10
            // and 2 at 14.
            mIntepolator.Add(0.0f, mRoot.transform.localScale.x);
            mIntepolator.Add(Time.time, mRoot.transform.localScale.x);
            mIntepolator.Add(Time.time + time, mTargetScale);
            
            mStarted = true;
        }
        
        void Update()
        {
            if (!mStarted) return;
            float scale = mIntepolator.Interpolatate(Time.time);
            // The pivot position is read every frame, so the scaling follows the scale object if
            // it moves during the tween.
            UTTransform.ScaleAround(mRoot.transform, mScale.transform.position, new Vector3(scale, scale, scale));

            // Exact float equality with the target ends the tween, and only the host is destroyed.
            if (scale == mTargetScale)
            {
                Destroy(this.gameObject);
            }
        }
    }
}
