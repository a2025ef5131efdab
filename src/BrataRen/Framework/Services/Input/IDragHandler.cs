/*
 * Callbacks for when dragging an entity starts and ends.
 */
using Entitas;

namespace BrataRen.Framework.Services.Input
{
	public interface IDragHandler
	{
		bool OnDragStart(Entity entity);
		bool OnDragEnd(Entity entity);
	}
}
