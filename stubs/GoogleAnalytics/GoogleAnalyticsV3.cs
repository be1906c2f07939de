// Stand-in for the Google Analytics V3 plug-in (plain: events and screens are printed).
using UnityEngine;

public class GoogleAnalyticsV3 : MonoBehaviour
{
	public void LogEvent(EventHitBuilder builder)
	{
		// This only prints the event and sends no hit to Google Analytics.
		Engine.Log("Analytics: event " + builder.GetEventCategory() + "/" + builder.GetEventAction() + "/" + builder.GetEventLabel());
	}

	public void LogScreen(string title)
	{
		Engine.Log("Analytics: screen " + title);
	}
}

public class EventHitBuilder
{
	string category = "", action = "", label = "";

	public EventHitBuilder SetEventCategory(string eventCategory) { category = eventCategory; return this; }
	public EventHitBuilder SetEventAction(string eventAction) { action = eventAction; return this; }
	public EventHitBuilder SetEventLabel(string eventLabel) { label = eventLabel; return this; }
	public string GetEventCategory() { return category; }
	public string GetEventAction() { return action; }
	public string GetEventLabel() { return label; }
}
