/*
 * The two environments a setting can name.
 */
namespace BrataRen.Framework.Utils
{
	public enum Environment
	{
		Sandbox,
		Production
	}
}
