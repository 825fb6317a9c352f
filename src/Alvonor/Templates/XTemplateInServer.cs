/*
 * Sends authenticated GET and POST requests through Unity's WWW in three chained steps: it probes
 * a fixed outside address to confirm connectivity, gets a bearer token from the Url endpoint with
 * a password-grant form, then sends the real request with a JSON content type and an Authorization
 * header. Each step runs as a coroutine through WaitForRequest, so results arrive only through
 * callbacks. The token is cached after the first success and reused. Connectivity and token
 * failures never reach the caller's onerror; they fire OnInternetError or OnTokenError instead.
 */
using Newtonsoft.Json;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Alvonor.Core;

namespace Alvonor.Templates
{
	[XType("In.Server")]
	public class XTemplateInServer : XTemplateBase
	{
		private const string CHECK_INTERNET_CONNECTION_URL = "http://www.amazon.com/";

		/// <summary>
		/// Empty until a token response parses, then returned directly by GetToken with no new
		/// request. Two calls made before the first reply arrives each send their own token
		/// request.
		/// </summary>
		private string mAccessToken;

		[XProperty()]
		public string Url { get; set; }

		[XProperty()]
		public string UserName { get; set; }

		[XProperty()]
		public string Password { get; set; }

		[XProperty()]
		public XIExpression OnInternetError { get; set; }

		[XProperty()]
		public XIExpression OnTokenError { get; set; }

		public void Get(string url, Action<WWW> onsuccess, Action<string> onerror)
		{
			CheckInternetConnection(
				CHECK_INTERNET_CONNECTION_URL,
				(w) =>
				{
					GetToken(
						Url,
						UserName,
						Password,
						(token) =>
						{
							Get(url, token, onsuccess, onerror);
						},
						OnTokenErrorHandler
					);
				},
				OnInternetErrorHandler
			);
		}

		public void Post(string url, byte[] data, Action<WWW> onsuccess, Action<string> onerror)
		{
			CheckInternetConnection(
				CHECK_INTERNET_CONNECTION_URL,
				(w) =>
				{
					GetToken(
						Url,
						UserName,
						Password,
						(token) =>
						{
							Post(url, token, data, onsuccess, onerror);
						},
						OnTokenErrorHandler
					);
				},
				OnInternetErrorHandler
			);
		}

		private void GetToken(string url, string userName, string password, Action<string> onsuccess, Action<string> onerror)
		{
			// The url here is the token endpoint (callers pass the Url property); the address of
			// the real request stays with Get or Post.
			if (XString.IsNullOrEmpty(mAccessToken))
			{
				WWWForm form = new WWWForm();
				form.AddField("grant_type", "password");
				form.AddField("username", userName);
				form.AddField("password", password);

				WWW www = new WWW(url, form);

				StartCoroutine(WaitForRequest(www, (w) =>
				{
					// Expects a JSON object of string values with an "access_token" key; any other
					// body goes to onerror.
					try
					{
						mAccessToken = JsonConvert.DeserializeObject<Dictionary<string, string>>(w.text)["access_token"].ToString();
					}
					catch (Exception exception)
					{
						onerror(exception.Message);
						// Returning here keeps onsuccess from running after a failed parse.
						return;
					}
					if (onsuccess != null) { onsuccess(mAccessToken); }
				}, onerror));
			}
			else
			{
				if (onsuccess != null) { onsuccess(mAccessToken); }
			}
		}

		private void CheckInternetConnection(string url, Action<WWW> onsuccess, Action<string> onerror)
		{
			WWW www = new WWW(url);
			StartCoroutine(WaitForRequest(www, onsuccess, onerror));
		}

		protected void Get(string url, string token, Action<WWW> onsuccess, Action<string> onerror)
		{
			Dictionary<string, string> headers = new Dictionary<string, string>();
			headers.Add("Content-Type", "application/json");
			headers.Add("Authorization", "Bearer " + token);

			WWW www = new WWW(url, null, headers);
			StartCoroutine(WaitForRequest(www, onsuccess, onerror));
		}

		protected void Post(string url, string token, byte[] data, Action<WWW> onsuccess, Action<string> onerror)
		{
			Dictionary<string, string> headers = new Dictionary<string, string>();
			headers.Add("Content-Type", "application/json");
			headers.Add("Authorization", "Bearer " + token);

			WWW www = new WWW(url, data, headers);
			StartCoroutine(WaitForRequest(www, onsuccess, onerror));
		}

		private IEnumerator WaitForRequest(WWW www, Action<WWW> onsuccess, Action<string> onerror)
		{
			// Yielding a WWW suspends the coroutine until the download ends; a null or empty error
			// string is treated as success.
			yield return www;

			if (XString.IsNullOrEmpty(www.error))
				onsuccess(www);
			else
				onerror(www.error);
		}

		/// <summary>
		/// The error text is dropped; only the configured expression runs, and nothing happens if
		/// none is set.
		/// </summary>
		private void OnInternetErrorHandler(string error)
		{
			if (OnInternetError != null)
			{
				OnInternetError();
			}
		}

		private void OnTokenErrorHandler(string error)
		{
			if (OnTokenError != null)
			{
				OnTokenError();
			}
		}
	}
}
