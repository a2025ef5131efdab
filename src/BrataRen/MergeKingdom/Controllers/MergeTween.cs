/*
 * Pairs a LeanTween descriptor with the Entitas entity it animates.
 */
using Entitas;
using UnityEngine;

namespace BrataRen.MergeKingdom.Controllers
{
	public class MergeTween
	{
		public LTDescr currTween;
		public Entity entity;
	}
}
