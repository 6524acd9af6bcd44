/*
 * On start, optionally opens an analytics session and logs the configured screen name, and the
 * session is stopped when the application quits; nothing happens without an assigned tracker.
 */
using UnityEngine;

public class GoogleAnalyticsActivator : MonoBehaviour
{
	public GoogleAnalyticsV4 googleAnalytics;
	public string message;
	public bool needStartSession;

	void Start ()
	{
		if (googleAnalytics != null) {
            if (needStartSession) {
                googleAnalytics.StartSession();
            }
			googleAnalytics.LogScreen (message);
		}
	}

    void OnApplicationQuit() {
        if (googleAnalytics != null) {
            googleAnalytics.StopSession();
        }
    }

}
