/*
 * Entitas game component holding the GameObject that renders an entity.
 */
using UnityEngine;

using Entitas;

namespace BrataRen.MergeKingdom.Components
{
	[Game]
	public class ViewComponent : IComponent 
	{
		public GameObject view;
	}
}
