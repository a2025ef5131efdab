/*
 * Contract for reading a stored integer, with a caller-given fallback.
 */
namespace BrataRen.Framework.Services.Database
{
	public interface IDataStore
	{
		int GetInt(string key, int defaultValue);
	}
}
