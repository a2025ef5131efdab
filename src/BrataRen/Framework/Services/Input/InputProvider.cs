using System.Collections.Generic;
using UnityEngine.EventSystems;

using Entitas;

namespace BrataRen.Framework.Services.Input
{
	/// <summary>
	/// Turns the primary button (the first touch) into "LeftMouseDown" on the frame it goes down and
	/// "LeftMouseUp" on the frame it is released, for the receivers bound to each.
	/// </summary>
	public class InputProvider : IExecuteSystem
	{
		private readonly Dictionary<string, List<IActionReceiver>> receivers = new Dictionary<string, List<IActionReceiver>>();

		public void BindReceiver(string actionID, IActionReceiver receiver)
		{
			if (!receivers.ContainsKey(actionID))
			{
				receivers[actionID] = new List<IActionReceiver>();
			}
			receivers[actionID].Add(receiver);
		}

		public void Execute()
		{
			if (UnityEngine.Input.GetMouseButtonDown(0))
			{
				Trigger("LeftMouseDown");
			}
			if (UnityEngine.Input.GetMouseButtonUp(0))
			{
				Trigger("LeftMouseUp");
			}
		}

		private void Trigger(string actionID)
		{
			List<IActionReceiver> bound;
			if (receivers.TryGetValue(actionID, out bound))
			{
				foreach (var receiver in bound)
				{
					receiver.OnActionTrigger(actionID, EventSystem.current);
				}
			}
		}
	}
}
