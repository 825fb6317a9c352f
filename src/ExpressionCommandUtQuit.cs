/*
 * Quits the application, either straight away or after a delay in seconds taken from one optional
 * parameter.
 */
using System;
using System.Linq;
using static Expression;
using UnityEngine;
using Xtension;
using Alvonor.Core;

public class ExpressionCommandUtQuit : ExpressionCommand
{

    protected override void OnExecute(System.Collections.Generic.IEnumerable<IParameter> input, IParameter result)
    {
        switch(input.Count())
        {
            case 0:
                {
                    Quit();
                }
                break;

            case 1:
                {
                    Quit(input.ElementAt(0).ValueAsFloat);
                }
                break;

            default:
                {
                    XLog.OutError(String.Format("ExpressionCommandUtQuit '{0}' has incorrect parameters", name));
                }
                break;
        }
    }

    public void Quit()
    {

        // Invoke finds the method by its name string, so renaming InvokeQuit means changing both
        // calls; a zero delay still runs it later rather than inside this call.
        Invoke("InvokeQuit", 0);
    }

    public void Quit(float afterSeconds)
    {
        Invoke("InvokeQuit", afterSeconds);


    }

    void InvokeQuit()
    {
        Application.Quit();
    }
}
