/*
 * Sends analytics events through the IAnalytics service from the service locator. The typed
 * helpers each build a string dictionary of event fields and pass it to SendEvent. SendEvent adds
 * the stored game_index value and forwards the event name and data.
 */
using UnityEngine;
using System.Collections.Generic;

using BrataRen.Framework.Services;
using BrataRen.Framework.Services.Analytics;
using BrataRen.Framework.Services.Database;

public static class AnalyticsUtils
{
	public static void SendEvent(string eventName, Dictionary<string, string> eventData = null)
	{
		if (eventData == null)
		{
			eventData = new Dictionary<string, string>();
		}
		// The caller's dictionary is changed in place. Dictionary.Add throws if the caller already
		// put in a game_index key. A missing stored value is sent as "0".
		eventData.Add("game_index", ServiceLocator.Instance.GetService<IDataStore>().GetInt("game_index", 0).ToString());
		ServiceLocator.Instance.GetService<IAnalytics>().TrackEvent(eventName, eventData);
	}

	public static void SendUIEvent(string type, string screen)
	{
		// The timestamp is milliseconds since the Unix epoch in UTC, written as a decimal string.
		SendEvent("ui", new Dictionary<string, string>{
			{"type", type},
			{"screen", screen}, 
			{"ms_timestamp", System.DateTimeOffset.UtcNow.ToUnixTimeMilliseconds().ToString()}
		});
	}

	public static void SendStartEvent(string type)
	{
		SendEvent("start", new Dictionary<string, string>{
			{"type", type}
		});
	}

	public static void SendEndEvent(string type, float duration)
	{
		// float.ToString uses the current culture, so the decimal separator depends on the device
		// locale.
		SendEvent("endgame", new Dictionary<string, string>{
			{"type", type}, 
			{"duration", duration.ToString()}
		});
	}
	
	public static void SendTutorialEvent(int tutorialStep)
	{
		SendEvent("tutorial_funnel", new Dictionary<string, string>{
			{"step", tutorialStep.ToString()}
		});
	}
}
