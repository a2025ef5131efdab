/*
 * Entitas game component holding a floating entity's id, drift speed and remaining lifetime.
 */
using Entitas;

namespace BrataRen.MergeKingdom.Components
{
	[Game]
	public class FloatingComponent : IComponent 
	{
		public string id;
		public float moveSpeed;
		public float lifeTime;
	}
}
