/*
 * Deactivates a scene object found by name, either at once or after a delay in seconds given as a
 * second parameter. The object is cached in mGameObject after the first successful lookup, so
 * later runs act on it whatever name is passed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using static Expression;
using Xtension;
using Alvonor.Core;
using UnityEngine;

public class ExpressionCommandUtObjectDisable : ExpressionCommand
{
    GameObject mGameObject;

    protected override void OnExecute(System.Collections.Generic.IEnumerable<IParameter> input, IParameter result)
    {
        switch (input.Count())
        {
            case 1:
                {
                    ObjectDisable(input.ElementAt(0).ValueAsString);
                }
                break;

            case 2:
                {
                    ObjectDisable(input.ElementAt(0).ValueAsString, input.ElementAt(1).ValueAsFloat);
                }
                break;

            default:
                {
                    XLog.OutError(String.Format("ExpressionCommandUtObjectDisable '{0}' has incorrect parameters.", name));
                }
                break;
        }
    }

    void ObjectDisable(string name)
    {
        if (mGameObject == null)
        {
            // GameObject.Find returns only active objects, so an object that is missing or already
            // inactive logs an error unless it was cached earlier.
            mGameObject = GameObject.Find(name);
        }

        if (mGameObject != null)
        {
            mGameObject.SetActive(false);
        }
        else
        {
            // Here name is the object name argument, which hides the command's own name field.
            XLog.OutError(String.Format("ExpressionCommandUtObjectDisable: '{0}' object not available", name));
        }
    }

    void ObjectDisable(string name, float delay)
    {
        UTGameObject.StartCoroutine(ObjectDisableCoroutine(name, delay));
    }

    IEnumerator<YieldInstruction> ObjectDisableCoroutine(string name, float delay)
    {
        // WaitForSeconds counts scaled game time.
        yield return new WaitForSeconds(delay);
        ObjectDisable(name);
    }
}
