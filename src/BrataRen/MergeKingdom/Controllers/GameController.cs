/*
 * Decides where a dragged grid entity lands when the drag ends. The finger's world position is
 * mapped to a grid cell. A dead or off-board cell sends the item back to its own cell. Otherwise
 * the item tries to move there and a merge is attempted from that cell. If neither the move nor
 * the merge happens, the item swaps with the occupant or goes back to its cell. OnDragStart does
 * nothing, and both callbacks return false.
 */
using UnityEngine;

using Entitas;

using BrataRen.Framework.Math;
using BrataRen.Framework.Services;
using BrataRen.Framework.Services.Input;
using BrataRen.MergeKingdom.Components;
using BrataRen.MergeKingdom.Data;

namespace BrataRen.MergeKingdom.Controllers
{
	public class GameController : IInitializeSystem, IDragHandler
	{
		private IsoTransform isoTransform;
		private GridController gridController;
		private MergeController mergeController;

		public GameController(GridController gridController, MergeController mergeController) 
		{
			this.gridController = gridController;
			this.mergeController = mergeController;
		}

		public void Initialize()
		{
			isoTransform = ServiceLocator.Instance.GetService<IsoTransform>();
		}

		public bool OnDragStart(Entity entity)
		{
			return false;
		}

		public bool OnDragEnd(Entity dragged)
		{
			if (dragged == null)
			{
				return false;
			}

			if (dragged.hasGrid)
			{
                    var posWorld = Camera.main.ScreenToWorldPoint(Utils.GetFingerTouch());
                    var gridPos = isoTransform.GetCartesianGridCoordinatesAt(posWorld, true);
                    var targetCell = gridController.GetCell((int)gridPos.y, (int)gridPos.x);
					
					// Dropping on a dead cell or off the grid returns the item to its own cell.
					if(gridController.IsCellDead((int)gridPos.y, (int)gridPos.x))
					{			
						gridController.PositionEntity(dragged);
					}
					else
					{
						// Passing dragged as ignoreEntity lets a drop onto its own cell count as a
						// successful move.
						bool moved = gridController.PositionEntity(dragged, 
						                                           targetCell.row,
						                                           targetCell.column,
						                                           dragged);
					
						// The merge runs whether or not the move succeeded. It looks for matches
						// around the target cell and counts dragged in the group when its id
						// matches.
						bool merged = mergeController.Merge(targetCell.row, targetCell.column, dragged);
					
						if (!moved && !merged)
						{
							// A failed move means another entity holds the target cell. CanSwap
							// still guards against null and against dragged itself.
							var collided = gridController.GetEntity(targetCell.row, targetCell.column);
							if (CanSwap(dragged, collided))
							{
								Swap(dragged, collided);
							}
							else
							{
								gridController.PositionEntity(dragged);
							}
						}
					}
				}
			return false;
		}

		private bool CanSwap(Entity dragged, Entity collided)
		{
			return collided != null && dragged != collided;
		}

		private void Swap(Entity dragged, Entity collided)
		{
			// Both positions are read before any move, because PositionEntity rewrites each
			// entity's cell.
			int newRow = collided.grid.cell.row;
			int newColumn = collided.grid.cell.column;

			int oldRow = dragged.grid.cell.row;
			int oldColumn = dragged.grid.cell.column;

			// Each call ignores the other entity, so the first move succeeds even though collided
			// still holds the target cell. The old cell's occupant reference is not cleared, since
			// it no longer points at the moved entity.
			gridController.PositionEntity(dragged, newRow, newColumn, collided);
			gridController.PositionEntity(collided, oldRow, oldColumn, dragged);
		}
	}
}
