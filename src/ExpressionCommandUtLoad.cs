/*
 * Loads the level named by the single parameter on top of the current scene. Once the load has had
 * frames to take effect, it broadcasts OnLevelWasLoaded to the TemplateRoot game object and its
 * children.
 */
using System;
using System.Collections;
using System.Linq;
using static Expression;
using UnityEngine;
using Xtension;
using Alvonor.Core;

public class ExpressionCommandUtLoad : ExpressionCommand
{
    protected override void OnExecute(System.Collections.Generic.IEnumerable<IParameter> input, IParameter result)
    {
        Int32 count = input.Count();
        switch (count)
        {
            case 1:
                {
                    Load(input.First().ValueAsString);
                }
                break;

            default:
                {
                    XLog.OutError(String.Format("ExpressionCommandUtLoad '{0}' has incorrect parameters", name));
                }
                break;
        }
    }

    public void Load(string levelToLoad)
    {
        StartCoroutine(LoadLevelCoroutine(levelToLoad));
    }

    IEnumerator LoadLevelCoroutine(string levelToLoad)
    {
        Application.LoadLevelAdditive(levelToLoad);

        // Application.LoadLevelAdditive does not finish loading within the call, so these waits
        // place the broadcast after the new level's objects exist.
        yield return new WaitForFixedUpdate();
        yield return new WaitForEndOfFrame();
        yield return new WaitForFixedUpdate();

        // DontRequireReceiver keeps objects without an OnLevelWasLoaded method from raising an
        // error.
        TemplateRoot.Instance.gameObject.BroadcastMessage("OnLevelWasLoaded", SendMessageOptions.DontRequireReceiver);
    }
}
