/*
 * Animates only the y component of a named GameObject's local scale over a given time. OnExecute
 * maps three arguments to a tween from the current height and four to a tween from an explicit
 * start height. Both forms spawn a temporary host that carries a HeightTweener. The tweener
 * samples a curve each frame, writes the value into localScale.y while keeping x and z, and
 * destroys its host once the target height is reached.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Alvonor.Core;

// ut transform scale height <gameObject> <scaleTo> <time>
public class ExpressionCommandUtTransformScaleHeight : ExpressionCommand
{
    public ExpressionCommandUtTransformScaleHeight() {}

    protected override void OnExecute(IEnumerable<IParameter> input, IParameter result)
    {
        // Three arguments are name, target and time; four are name, start, target and time; other
        // counts only log an error.
        switch (input.Count())
        {
            case 3:
                TransformScaleHeight(input.ElementAt(0).ValueAsString, input.ElementAt(1).ValueAsFloat, input.ElementAt(2).ValueAsFloat);
                break;
            case 4:
                TransformScaleHeight(input.ElementAt(0).ValueAsString, input.ElementAt(1).ValueAsFloat, input.ElementAt(2).ValueAsFloat, input.ElementAt(3).ValueAsFloat);
                break;   
            default:
                XLog.OutError(string.Format("ExpressionCommandUtTransformScaleHeight '{0}' has incorrect parameters", name));
                break;
        }
    }

    // ut transform scale height <scaleTo> <time>
    // - gameObjectName
    // - scaleTo
    // - time
    public void TransformScaleHeight(string gameObjectName, float scaleTo, float time)
    {
        // get objects
        GameObject obj = GameObject.Find(gameObjectName);
        // A missing object logs and returns before any host object is created.
        if (obj == null)
        {
            XLog.OutError(string.Format("ExpressionCommandUtTransformScaleHeight '{0}' can't find object: {1}", name, gameObjectName));
            return;
        }

        // make tweener
        GameObject tweener = new GameObject("HeightTweener");
        HeightTweener sizer = tweener.AddComponent<HeightTweener>();
        // The start height is the object's localScale.y at the moment of the call.
        sizer.Setup(obj, obj.transform.localScale.y, scaleTo, time);
    }

    // ut transform scale height <scaleFrom> <scaleTo> <time>
    // - gameObjectName
    // - scaleFrom
    // - scaleTo
    // - time
    public void TransformScaleHeight(string gameObjectName, float scaleFrom, float scaleTo, float time)
    {
        // get objects
        GameObject obj = GameObject.Find(gameObjectName);
        if (obj == null)
        {
            XLog.OutError(string.Format("ExpressionCommandUtTransformScaleHeight '{0}' can't find object: {1}", name, gameObjectName));
            return;
        }

        // make tweener
        GameObject tweener = new GameObject("HeightTweener");
        HeightTweener sizer = tweener.AddComponent<HeightTweener>();
        // An explicit start can differ from the current height, so the first frame may jump the
        // object to scaleFrom.
        sizer.Setup(obj, scaleFrom, scaleTo, time);
    }
    
    private class HeightTweener : MonoBehaviour
    {
        private GameObject mRoot;
        private float mScaleFrom;
        private float mScaleTo;
        private float mTime;
        private bool mStarted;
        private UTIInterpolator mIntepolator = new UTSplineInterpolator();
        
        public void Setup(GameObject root, float scaleFrom, float scaleTo, float time)
        {
            mRoot = root;
            mScaleFrom = scaleFrom;
            mScaleTo = scaleTo;
            mTime = time;
            
            // Keys hold scaleFrom up to now and reach scaleTo after time seconds. For example, 1
            // to 3 over 2 s starting at Time.time 5 gives 1 at 5 and 3 at 7.
            mIntepolator.Add(0.0f, mScaleFrom);
            mIntepolator.Add(Time.time, mScaleFrom);
            mIntepolator.Add(Time.time + time, mScaleTo);
            
            mStarted = true;
        }
        
        void Update()
        {
            if (!mStarted) return;
            float scaleY = mIntepolator.Interpolatate(Time.time);
            // x and z are reread each frame, so changes made to them elsewhere survive the tween.
            mRoot.transform.localScale = new Vector3(mRoot.transform.localScale.x, scaleY, mRoot.transform.localScale.z);

            // Only an exact match with scaleTo destroys the host; the object keeps its final
            // height.
            if (scaleY == mScaleTo)
            {
                Destroy(this.gameObject);
            }
        }
    }
}
