/*
 * Entitas game component linking an entity to the grid Cell it occupies.
 */
using Entitas;
using BrataRen.MergeKingdom.Controllers;

namespace BrataRen.MergeKingdom.Components
{
	[Game]
	public class GridComponent : IComponent 
	{
		public Cell cell;
	}
}
