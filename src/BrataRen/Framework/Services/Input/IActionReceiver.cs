/*
 * Start and end of a named action; InputProvider calls only OnActionTrigger and ignores its
 * result.
 */
using UnityEngine.EventSystems;

namespace BrataRen.Framework.Services.Input
{
	public interface IActionReceiver
	{
		bool OnActionTrigger(string actionID, EventSystem current);
		bool OnActionEnd(string actionID, EventSystem current);
	}
}
