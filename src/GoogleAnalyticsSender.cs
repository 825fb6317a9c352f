/*
 * Logs a received referrer string and forwards it to the analytics template as a GoogleInstall
 * event.
 */
using UnityEngine;

public class GoogleAnalyticsSender : MonoBehaviour {
	public void LogEvent(string refString) {
		Debug.Log("Get message = " + refString);
		var eventData = new System.Collections.Generic.Dictionary<string, object>
		{
			{"Referrer", refString},
		};
		AnaliticsController.Instance.AnaliticsTemplate.LogEvent("GoogleInstall", eventData);
	}
}
