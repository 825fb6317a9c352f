/*
 * Checks a recipient address, gets a bearer token with a password grant, then posts an authorized
 * JSON feedback message. SendFeedback reports the check through onWrongEmail or onRightEmail
 * before any network call. It chains GetToken into Send, so the message goes out only after a
 * token reply with no error. Both requests run through the WaitForRequest coroutine, whose
 * callback gets either the response text or the error.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using SimpleJSON;
using System.Text.RegularExpressions;
using Alvonor.Core;


public class FeedbackWithAuthorization : MonoBehaviour
{
	private string _hostAPI = "https://api.feedback-service.example/";
	private string _username = "user@mail.example";
	private string _password = "YOUR_PASSWORD";

	void Start () {
	}

	public bool IsValidEmail(string email)
	{
		string MatchEmailPattern =
			@"^[-a-zA-Z0-9][-.a-zA-Z0-9]*@[-.a-zA-Z0-9]+(\.[-.a-zA-Z0-9]+)*\.
    (com|edu|info|gov|int|mil|net|org|biz|name|museum|coop|aero|pro|tv|[a-zA-Z]{2})$";

		Regex re = new Regex(MatchEmailPattern, RegexOptions.IgnorePatternWhitespace);


		bool isValid = false;

		if (string.IsNullOrEmpty(email))
		{
			isValid = false;
		}
		else
		{
			isValid = re.IsMatch(email);
		}

		return isValid;
	}

	public void SendFeedback(string body, string toEmail, bool isFeedback, System.Action onWrongEmail, System.Action onRightEmail)
	{
		if (toEmail == string.Empty && body != string.Empty)
		{
			XLog.OutError(toEmail + " = " + body);
		}
		else if (!IsValidEmail(toEmail) || body == string.Empty || body == null)
		{
			onWrongEmail();
			return;
		}

		onRightEmail();

		GetToken((token, error) => {
			if (string.IsNullOrEmpty(error))
			{
				JSONNode jn = JSON.Parse(token);
				// The token reply is parsed as JSON, and only its access_token field is used.
				string accessToken = jn["access_token"].Value.ToString();

				Send(body, toEmail, isFeedback, accessToken, (r, e) => {
					if (string.IsNullOrEmpty(e))
					{
						Debug.Log(r);
					}
				});

			}
		});
	}

	private void GetToken(System.Action<string, string> callback)
	{
		WWWForm form = new WWWForm();
		form.AddField("grant_type", "password");
		form.AddField("username", _username);
		form.AddField("password", _password);

		WWW www = new WWW(_hostAPI + "Token", form);
		StartCoroutine(WaitForRequest(www, callback));
	}

	private void Send(string body, string toEmail, bool isFeedback, string accessToken, System.Action<string, string> callback)
	{
        
		// IsFeedback is sent as the string True or False, as bool.ToString produces.
		string data = MiniJSON.Json.Serialize(new Dictionary<string, object> { { "Body", body }, { "ToEmail", toEmail }, { "IsFeedback", isFeedback.ToString() } });
		var headers = new Dictionary<string, string> ();
		headers.Add("Content-Type", "application/json");
		headers.Add("Authorization", "Bearer " + accessToken);
		byte[] bytes = System.Text.Encoding.UTF8.GetBytes(data.ToCharArray());
		var www = new WWW(_hostAPI + "api/sendfeedback", bytes, headers);
		StartCoroutine(WaitForRequest(www, callback));
	}
		
	private IEnumerator WaitForRequest(WWW www, System.Action<string, string> callback)
	{
		yield return www;

		if (www.error == null)
		{
			callback(www.text, string.Empty);
			Debug.Log("WWW Ok!");
		}
		else
		{
			callback(string.Empty, www.error);
			Debug.Log("WWW Error: "+ www.error);
		}
	}
}
