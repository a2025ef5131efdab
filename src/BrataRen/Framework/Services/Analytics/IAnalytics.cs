/*
 * Contract for sending a named event with string key-value data.
 */
using System.Collections.Generic;

namespace BrataRen.Framework.Services.Analytics
{
	public interface IAnalytics
	{
		void TrackEvent(string eventName, Dictionary<string, string> eventData);
	}
}
