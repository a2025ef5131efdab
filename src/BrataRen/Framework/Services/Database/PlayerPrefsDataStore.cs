/*
 * Reads integers from PlayerPrefs, which gives defaultValue for an unset key.
 */
using UnityEngine;

namespace BrataRen.Framework.Services.Database
{
	public class PlayerPrefsDataStore : IDataStore
	{
		public int GetInt(string key, int defaultValue)
		{
			return PlayerPrefs.GetInt(key, defaultValue);
		}
	}
}
