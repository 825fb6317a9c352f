/*
 * Asks a remote update service whether a newer build exists and, if one does, passes its download
 * path to the update window. Start first fetches the device's external IP address. It then
 * requests a bearer token with a password grant and posts the IP, app version, bundle identifier
 * and platform as JSON, and each step runs only when the previous callback reports an empty error.
 * Every HTTP call goes through WaitForRequest, which hands a (result, error) pair to its callback.
 * A true status in the reply sets PathForUpdating, whose setter forwards the path to
 * UpdateController.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using SimpleJSON;
using System.Text;


public class AppVersionUpdater : MonoBehaviour
{
	/// <summary>
	/// Must be assigned before a true update status arrives, because the PathForUpdating setter
	/// calls it directly.
	/// </summary>
	public UpdateVersionController UpdateController;

	string pathForUpdate = string.Empty;

	string _hostAPI = "https://api.updates.example/";
	string _externalIpAddressHost = "http://checkip.dyndns.org";
	string _locationApiHost = "http://freegeoip.net/json/{0}";
	string _username = "updater@updates.example";
	string _password = "PASSWORD_PLACEHOLDER";

	public string PathForUpdating {
		get {
			return pathForUpdate;
		}

		// The path is stored before CallUpdateWindow runs, so the getter already returns the new
		// value during that call.
		private set {
			pathForUpdate = value;
			UpdateController.CallUpdateWindow (pathForUpdate);
		}
	}

	private void Start ()
	{
		// The callback runs once the IP lookup finishes, and any error skips the version check for
		// this run.
		StartCoroutine (GetExternalIpAddress ((externalIpAddress, error) => {
			if (string.IsNullOrEmpty (error)) {
				CheckVersionUpdateByIpAddress (externalIpAddress, Application.version, Application.bundleIdentifier, Application.platform.ToString ());
			}
		}));
	}

	private void CheckVersionUpdateByIpAddress (string ipAddress, string currentVersion, string identifier, string platform)
	{
		GetToken ((token, error) => {
			if (string.IsNullOrEmpty (error)) {
				var c = JSON.Parse (token);
				// The token reply is parsed as JSON, and only its access_token field is forwarded
				// as the bearer credential.
				var accessToken = c ["access_token"].Value.ToString ();
				CheckUpdateByIpAddress (ipAddress, currentVersion, identifier, platform, accessToken, (r, e) => {
					if (string.IsNullOrEmpty (e)) {
						CheckStatusOfUpdate (r);
						Debug.Log (r);
					}
				});
			}
		});
	}

	private void CheckStatusOfUpdate (string json)
	{
		var status = JSON.Parse (json);
		var statusOfUpdate = status ["Status"].Value.ToString ();
		// bool.Parse accepts only true or false, ignoring case and surrounding whitespace, and
		// throws on any other text, including an empty value.
		if (bool.Parse (statusOfUpdate)) {
			PathForUpdating = JSON.Parse (json) ["Path"].Value.ToString ();
		}
	}

	/// <summary>
	/// Follows the same token-then-request chain as CheckVersionUpdateByIpAddress, but sends a
	/// location instead of an IP and only logs the reply without acting on its status.
	/// </summary>
	private void CheckVersionUpdateByLocation (string location, string currentVersion, string identifier, string platform)
	{
		GetToken ((token, error) => {
			if (string.IsNullOrEmpty (error)) {
				var c = JSON.Parse (token);
				var accessToken = c ["access_token"].Value.ToString ();
				CheckUpdateByLocation (location, currentVersion, identifier, platform, accessToken, (r, e) => {
					if (string.IsNullOrEmpty (e)) {
						Debug.Log (r);
					}
				});
			}
		});
	}

	private void CheckUpdateByLocation (string location, string currentVersion, string identifier, string platform, string accessToken, Action<string, string> callback)
	{
		// Builds the body by concatenation with the keys Location, Version, Identifier and
		// Platform, each value quoted as given.
		var json = "{ " + "\"Location\": " + "\"" + location + "\"" +
		           ", " + "\"Version\": " + "\"" + currentVersion + "\"" +
		           ", " + "\"Identifier\": " + "\"" + identifier + "\"" +
		           ", " + "\"Platform\": " + "\"" + platform + "\"" + " }";

		var headers = new Dictionary<string, string> ();
		headers.Add ("Content-Type", "application/json");
		headers.Add ("Authorization", "Bearer " + accessToken);

		// ASCII encoding replaces every non-ASCII character with '?', so the body is exact only
		// for ASCII values.
		byte[] pData = Encoding.ASCII.GetBytes (json.ToCharArray ());

		// Giving WWW a body and headers makes it send a POST, and the reply or error reaches
		// callback through WaitForRequest.
		var www = new WWW (_hostAPI + "api/version/location", pData, headers);
		StartCoroutine (WaitForRequest (www, callback));
	}

	private void CheckUpdateByIpAddress (string ipAddress, string currentVersion, string identifier, string platform, string accessToken, Action<string, string> callback)
	{
		// Uses the same body layout as the location request, with IpAddress as the first key, and
		// posts it to the api/version endpoint.
		var json = "{ " + "\"IpAddress\": " + "\"" + ipAddress + "\"" +
		           ", " + "\"Version\": " + "\"" + currentVersion + "\"" +
		           ", " + "\"Identifier\": " + "\"" + identifier + "\"" +
		           ", " + "\"Platform\": " + "\"" + platform + "\"" + " }";

		var headers = new Dictionary<string, string> ();
		headers.Add ("Content-Type", "application/json");
		headers.Add ("Authorization", "Bearer " + accessToken);

		byte[] pData = Encoding.ASCII.GetBytes (json.ToCharArray ());

		var www = new WWW (_hostAPI + "api/version", pData, headers);
		StartCoroutine (WaitForRequest (www, callback));
	}

	private void GetToken (Action<string, string> callback)
	{
		// Sends a form post with grant_type=password and hands back the raw reply text, from which
		// callers take access_token.
		WWWForm wwwForm = new WWWForm ();
		wwwForm.AddField ("grant_type", "password");
		wwwForm.AddField ("username", _username);
		wwwForm.AddField ("password", _password);

		var www = new WWW (_hostAPI + "Token", wwwForm);
		StartCoroutine (WaitForRequest (www, callback));
	}

	/// <summary>
	/// Yields until the request completes, then calls callback exactly once: (text, empty) on
	/// success or (empty, error) on failure, and callers test the second argument with
	/// IsNullOrEmpty.
	/// </summary>
	IEnumerator WaitForRequest (WWW www, Action<string, string> callback)
	{
		yield return www;
		
		// check for errors
		if (www.error == null) {
			callback (www.text, string.Empty);
			Debug.Log ("WWW Ok!");
		} else {
			callback (string.Empty, www.error);
			Debug.Log ("WWW Error: " + www.error);
		}    
	}

	/// <summary>
	/// Puts the IP into the {0} slot of the location URL template and reports only the country_code
	/// field of the JSON reply.
	/// </summary>
	IEnumerator GetLocationByIpAddress (string ipAddress, Action<string, string> callback)
	{
		var url = string.Format (_locationApiHost, ipAddress);

		var www = new WWW (url);
		yield return www;

		if (string.IsNullOrEmpty (www.error)) {
			var json = www.text;
			var countryCode = JSON.Parse (json) ["country_code"].Value.ToString ();
			callback (countryCode, string.Empty);
		} else {
			callback (string.Empty, www.error);
		}
	}

	IEnumerator GetExternalIpAddress (Action<string, string> callback)
	{
		var www = new WWW (_externalIpAddressHost);
		yield return www;

		if (string.IsNullOrEmpty (www.error)) {
			string myExtIP = www.text;
			myExtIP = myExtIP.Substring (myExtIP.IndexOf (":") + 1);
			myExtIP = myExtIP.Substring (0, myExtIP.IndexOf ("<"));
			callback (myExtIP.Trim (), string.Empty);
		} else {
			callback (string.Empty, www.error);
		}
	}
}
