// Stand-in for the Google Analytics plug-in (no service is reached): each call is logged as one line.
using UnityEngine;

public class GoogleAnalyticsV4 : MonoBehaviour
{
    public void StartSession()
    {
        Debug.Log("analytics: session starts");
    }

    public void StopSession()
    {
        Debug.Log("analytics: session stops");
    }

    public void LogEvent(string eventCategory, string eventAction, string eventLabel, long value)
    {
        Debug.Log("analytics: " + eventCategory + " / " + eventAction + " / " + eventLabel + " / " + value);
    }
}
