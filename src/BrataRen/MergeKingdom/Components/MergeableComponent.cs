/*
 * Entitas game component holding the id that merges match on.
 */
using Entitas;

namespace BrataRen.MergeKingdom.Components
{
	[Game]
	public class MergeableComponent : IComponent 
	{
		public string id;
	}
}
