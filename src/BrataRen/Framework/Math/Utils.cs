using UnityEngine;

namespace BrataRen.Framework.Math
{
	public static class Utils
	{
		/// <summary>
		/// Screen position of the first touch, or of the mouse without one.
		/// </summary>
		public static Vector3 GetFingerTouch()
		{
			return Input.touchCount > 0 ? Input.GetTouch(0).position : Input.mousePosition;
		}

		public static bool IsPosInScreen(Vector3 world)
		{
			var screen = Camera.main.WorldToScreenPoint(world);
			return screen.x >= 0 && screen.x <= Screen.width && screen.y >= 0 && screen.y <= Screen.height;
		}
	}
}
