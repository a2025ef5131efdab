/*
 * Gathers settings for one named context with BeginContext, PutData and EndContext, then stores
 * them in a process-wide static table that GetData reads by context name and key.
 */
using System.Collections.Generic;

namespace BrataRen.Framework.Context
{
	/// <summary>
	/// Stores settings under a context's name, where services read them with GetData.
	/// </summary>
	public class ContextBuilder
	{
		private static readonly Dictionary<string, Dictionary<string, object>> contexts = new Dictionary<string, Dictionary<string, object>>();

		private string contextName;
		private Dictionary<string, object> data;

		public static ContextBuilder Create()
		{
			return new ContextBuilder();
		}

		public static object GetData(string contextName, string key)
		{
			return contexts[contextName][key];
		}

		public ContextBuilder BeginContext(string contextName)
		{
			this.contextName = contextName;
			data = new Dictionary<string, object>();
			return this;
		}

		public ContextBuilder PutData(string key, object value)
		{
			data[key] = value;
			return this;
		}

		public void EndContext()
		{
			// Replaces any earlier context of that name entirely rather than merging into it.
			contexts[contextName] = data;
		}
	}
}
