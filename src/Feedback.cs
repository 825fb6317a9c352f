/*
 * Posts a JSON feedback message to a remote service when the component starts and logs the reply.
 * SendFeedback goes through Send, which runs WaitForRequest as a coroutine on this MonoBehaviour,
 * so the component must stay active until the response arrives.
 */
using UnityEngine;
using System.Collections;
using System.Text;
using System.Collections.Generic;
using System;
using Random = UnityEngine.Random;

public class Feedback : MonoBehaviour
{
	private string _hostAPI = "https://api.feedback-service.example/";

	void Start () {
		SendFeedback("Demo2", "user@mail.example");
	}

	public void SendFeedback(string subject, string toEmail)
	{
		// Only successful replies are logged here, because WaitForRequest already logs errors.
		Send(subject, toEmail, (r, e) => {
			if (string.IsNullOrEmpty(e))
			{
				Debug.Log(r);
			}
		});
	}

	private void Send(string subject, string toEmail, System.Action<string, string> callback)
	{
		string data = MiniJSON.Json.Serialize(new Dictionary<string, object> { { "Body", subject }, { "ToEmail", toEmail } });
		var headers = new Dictionary<string, string> ();
		headers.Add("Content-Type", "application/json");
		byte[] bytes = System.Text.Encoding.UTF8.GetBytes(data.ToCharArray());
		var www = new WWW(_hostAPI + "api/sendfeedback", bytes, headers);
		StartCoroutine(WaitForRequest(www, callback));
	}

	private IEnumerator WaitForRequest(WWW www, System.Action<string, string> callback)
	{
		// Yielding the WWW suspends the coroutine until the request finishes.
		yield return www;

		if (www.error == null)
		{
			callback(www.text, string.Empty);
			Debug.Log("WWW Ok!: " + www.text);
		}
		else
		{
			callback(string.Empty, www.error);
			Debug.Log("WWW Error: "+ www.error);
		}
	}
}
