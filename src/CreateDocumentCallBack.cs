/*
 * Whether the document insert succeeds or throws, this callback runs GUIWrapper's
 * CommandDialogLoadHide command, so both outcomes end the same way.
 */
using com.shephertz.app42.paas.sdk.csharp;
using com.shephertz.app42.paas.sdk.csharp.storage;
using UnityEngine;

public class CreateDocumentCallBack : App42CallBack
{
    public void OnSuccess(object response)
    {
        GUIWrapper.Instance.CommandDialogLoadHide.Execute();
    }

    public  void OnException(System.Exception e)
    {
        GUIWrapper.Instance.CommandDialogLoadHide.Execute();
    }
}
