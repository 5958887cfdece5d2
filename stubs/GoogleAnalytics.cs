// Stand-in for the Google Analytics plug-in: prints each event instead of sending it.
using UnityEngine;

public class GoogleAnalytics
{
	public static GoogleAnalytics Instance = new GoogleAnalytics();

	public void LogEvent( string category, string action, string label, long value )
	{
		Debug.Log( "analytics: " + category + " / " + action + " / " + label + " / " + value );
	}
}
