/*
 * After a user is created, inserts SaveInApp42Template.employeeJSON into the configured database
 * and collection and passes the result to CreateDocumentCallBack. On failure it only runs
 * CommandDialogLoadHide.
 */
using com.shephertz.app42.paas.sdk.csharp;
using com.shephertz.app42.paas.sdk.csharp.user;
using UnityEngine;

public class CreateUserCallBack : App42CallBack 
{
	public void OnSuccess( object response )
	{
		User user = (User)response;
		
		SaveInApp42Template.storageService.
			InsertJSONDocument(SaveInApp42Template.dbName,
		                  	SaveInApp42Template.collectionName, 
		                    SaveInApp42Template.employeeJSON, new CreateDocumentCallBack());
	}
	
	public void OnException( System.Exception e )
	{
		GUIWrapper.Instance.CommandDialogLoadHide.Execute();
	}
}
