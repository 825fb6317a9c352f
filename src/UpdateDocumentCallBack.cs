/*
 * Handles a document update. On success it unpauses the Timer when the main camera's depth is
 * negative, then runs CommandDialogLoadHide. On failure it inserts employeeJSON as a new document
 * through CreateDocumentCallBack.
 */
using com.shephertz.app42.paas.sdk.csharp;
using com.shephertz.app42.paas.sdk.csharp.storage;
using UnityEngine;

public class UpdateDocumentCallBack : App42CallBack
{
    public void OnSuccess(object response)
    {
        if (Camera.main.depth < 0)
        {
            Timer.Instance.SetPause(false);
        }
        GUIWrapper.Instance.CommandDialogLoadHide.Execute();
    }

    public void OnException(System.Exception e)
    {
        
        SaveInApp42Template.storageService.
            InsertJSONDocument(SaveInApp42Template.dbName,
                          SaveInApp42Template.collectionName,
                            SaveInApp42Template.employeeJSON, new CreateDocumentCallBack());
    }
}
