/*
 * Entitas game component holding an id and movement speed.
 */
using Entitas;

namespace BrataRen.MergeKingdom.Components
{
	[Game]
	public class PhoenixComponent : IComponent 
	{
		public string id;
		public float moveSpeed;
	}
}
