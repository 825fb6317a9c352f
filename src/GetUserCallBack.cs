/*
 * When the user lookup succeeds, searches the collection for documents whose "name" field equals
 * GetUserName and passes them to GetDocumentCallBack.
 */
using com.shephertz.app42.paas.sdk.csharp;
using com.shephertz.app42.paas.sdk.csharp.user;
using UnityEngine;

public class GetUserCallBack : App42CallBack
{
	public void OnSuccess( object response )
	{
		User user = (User)response;
		
		SaveInApp42Template.storageService.
			FindDocumentByKeyValue(SaveInApp42Template.dbName,
		                   		SaveInApp42Template.collectionName, "name", SaveInApp42Template.GetUserName
		                      ,new GetDocumentCallBack());
		
		
	}
	
	/// <summary>
	/// Any exception from the lookup is treated as "no such user": an account is created from the
	/// stored name, pwd and emailId, and CreateUserCallBack continues from there.
	/// </summary>
	public void OnException( System.Exception e )
	{
		SaveInApp42Template.userServise.
			CreateUser(SaveInApp42Template.GetUserName, 
		           	SaveInApp42Template.pwd, 
		           	SaveInApp42Template.emailId,
		           	new CreateUserCallBack());
	}
}
