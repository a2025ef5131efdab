/*
 * Registers the analytics service's context data: a production environment, an application id,
 * three token values and an empty custom event token map. The entries are placed between
 * BeginContext and EndContext under the analytics context name.
 */
using System.Collections.Generic;

using BrataRen.Framework.Utils;
using BrataRen.Framework.Context;
using BrataRen.Framework.Services.Analytics;

public static class ContextInitializer
{
	public static void Initialize()
	{
		ContextBuilder.Create()
		.BeginContext(AnalyticsServiceConstants.CONTEXT_NAME)
			.PutData(AnalyticsServiceConstants.ENVIRONMENT, Environment.Production)
			.PutData(AnalyticsServiceConstants.APPLICATION_ID, "YOUR_APPLICATION_ID")
			.PutData(AnalyticsServiceConstants.ADJUST_APP_TOKEN, "YOUR_ADJUST_APP_TOKEN")
			.PutData(AnalyticsServiceConstants.ADJUST_ATTRIBUTION_EVENT_TOKEN, string.Empty)
			.PutData(AnalyticsServiceConstants.ADJUST_REVENUE_EVENT_TOKEN, string.Empty)
			.PutData(AnalyticsServiceConstants.ADJUST_CUSTOM_EVENT_TOKEN_MAP, new System.Collections.Generic.Dictionary<string, string>())
		.EndContext();
	}
}
