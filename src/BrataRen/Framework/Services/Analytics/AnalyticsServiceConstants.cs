/*
 * Names for analytics settings in the context store: CONTEXT_NAME is the context, and the rest are
 * keys within it that ContextBuilder.GetData reads.
 */
namespace BrataRen.Framework.Services.Analytics
{
	public static class AnalyticsServiceConstants
	{
		public const string CONTEXT_NAME = "analytics";
		public const string ENVIRONMENT = "environment";
		public const string APPLICATION_ID = "application_id";
		public const string ADJUST_APP_TOKEN = "adjust_app_token";
		public const string ADJUST_ATTRIBUTION_EVENT_TOKEN = "adjust_attribution_event_token";
		public const string ADJUST_REVENUE_EVENT_TOKEN = "adjust_revenue_event_token";
		public const string ADJUST_CUSTOM_EVENT_TOKEN_MAP = "adjust_custom_event_token_map";
	}
}
