// Stand-in for the analytics service (Adjust), not its SDK: it logs each event with its data and the
// analytics context's application id and environment, and keeps the events so that a test can read them.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using BrataRen.Framework.Context;
using BrataRen.Framework.Services.Analytics;

namespace Analytics
{
	public class AdjustAnalytics : IAnalytics
	{
		public readonly List<KeyValuePair<string, Dictionary<string, string>>> events = new List<KeyValuePair<string, Dictionary<string, string>>>();

		public void TrackEvent(string eventName, Dictionary<string, string> eventData)
		{
			var applicationId = ContextBuilder.GetData(AnalyticsServiceConstants.CONTEXT_NAME, AnalyticsServiceConstants.APPLICATION_ID);
			var environment = ContextBuilder.GetData(AnalyticsServiceConstants.CONTEXT_NAME, AnalyticsServiceConstants.ENVIRONMENT);
			events.Add(new KeyValuePair<string, Dictionary<string, string>>(eventName, eventData));
			Debug.Log(string.Format("[analytics {0} {1}] {2} {3}", applicationId, environment, eventName,
			                        string.Join(", ", eventData.Select(pair => pair.Key + "=" + pair.Value))));
		}
	}
}
