/*
 * Activates a scene object found by name through UTGameObject.Find, either at once or after a
 * delay in seconds given as a second parameter. The first object found is cached in mGameObject
 * and reused on later runs.
 */
using System.Collections.Generic;
using System.Linq;
using static Expression;
using Xtension;
using Alvonor.Core;
using UnityEngine;

public class ExpressionCommandUtObjectEnable : ExpressionCommand
{
    GameObject mGameObject;

    protected override void OnExecute(IEnumerable<IParameter> input, IParameter result)
    {
        switch (input.Count())
        {
            case 1:
                {
                    ObjectEnable(input.ElementAt(0).ValueAsString);
                }
                break;

            case 2:
                {
                    ObjectEnable(input.ElementAt(0).ValueAsString, input.ElementAt(1).ValueAsFloat);
                }
                break;

            default:
                {
                    XLog.OutError(string.Format("ExpressionCommandUtObjectEnable '{0}' has incorrect parameters.", name));
                }
                break;
        }
    }

    void ObjectEnable(string name)
    {
        if (mGameObject == null)
        {
            mGameObject = UTGameObject.Find(name);
        }

        if (mGameObject != null)
        {
            mGameObject.SetActive(true);
        }
        else
        {
            // Here name is the object name argument, which hides the command's own name field.
            XLog.OutError(string.Format("ExpressionCommandUtObjectEnable: '{0}' object not available", name));
        }
    }

    void ObjectEnable(string name, float delay)
    {
        UTGameObject.StartCoroutine(ObjectEnableCoroutine(name, delay));
    }

    IEnumerator<YieldInstruction> ObjectEnableCoroutine(string name, float delay)
    {
        // WaitForSeconds counts scaled game time, so the delay follows Time.timeScale.
        yield return new WaitForSeconds(delay);
        ObjectEnable(name);

        // This final yield only keeps the coroutine alive one more frame after the object is
        // enabled.
        yield return null;
    }
}
