using UnityEngine;

namespace BrataRen.Framework.Math
{
	public class IntRange
	{
		public int min;
		public int max;

		/// <summary>
		/// A random whole number from min to max, both included.
		/// </summary>
		public int GetRange()
		{
			return Random.Range(min, max + 1);
		}
	}
}
