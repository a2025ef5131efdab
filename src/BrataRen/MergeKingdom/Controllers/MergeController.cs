/*
 * Performs merges on the grid. Starting from a cell, it collects connected grid entities with the
 * same mergeable id through the four orthogonal neighbours, then asks DataProvider whether that
 * many may merge. If they may, the group is destroyed with its views tweened onto the start cell.
 * Reward and leftover objects are then spawned on nearby empty cells, a merge effect plays, and
 * the phoenix controller is told about the merge. The entity passed as ignore is the item being
 * placed: the search skips it but adds it to the group when its id matches.
 */
using System.Collections.Generic;

using Entitas;
using UnityEngine;

using BrataRen.Framework.Math;
using BrataRen.Framework.Services;
using BrataRen.MergeKingdom.Components;
using BrataRen.MergeKingdom.Data;

namespace BrataRen.MergeKingdom.Controllers
{
	public class MergeController : IInitializeSystem
	{
		/// <summary>
		/// Row and column offsets for the four orthogonal neighbours. Diagonal neighbours never
		/// connect.
		/// </summary>
		public static readonly int[,] MERGE_FOOTPRINT = { { 1, 0 },
														  { -1, 0 },
														  { 0, 1 },
														  { 0, -1 } };

		public MergeController(GridController gridController, PhoenixSpawnController phoenixSpawnController)
		{
			dataProvider = ServiceLocator.Instance.GetService<DataProvider>();
			factory = ServiceLocator.Instance.GetService<ObjectFactory>();
			isoTransform = ServiceLocator.Instance.GetService<IsoTransform>();
			this.gridController = gridController;
			this.phoenixSpawnController = phoenixSpawnController;
		}

		public void Initialize()
		{
		}

		public bool Merge(Entity start)
		{
			if (start.hasGrid)
			{
				return Merge(start.grid.cell.row, start.grid.cell.column, start);
			}

			return false;
		}

		public bool Merge(int startRow, int startColumn, Entity ignore)
		{
			// The id comes only from the ignore entity, so a non-mergeable item never triggers a
			// merge, whatever surrounds the cell.
			if(ignore.hasMergeable)
			{
				var id = ignore.mergeable.id;
				var mergedObjects = CollectMergeables(id, startRow, startColumn, ignore);

				bool merged = CanMerge(mergedObjects);
				if (merged)
				{
					// The count includes the placed item when its id matched.
					int mergeSize = mergedObjects.Count;
					
					Vector3 targetPos = isoTransform.CartGridToIsoCellCenter(startRow, startColumn, 1, 1);
					
					DestroyMergeableObjects(mergedObjects, targetPos);
					
					SpawnObjects(id, mergeSize, startRow, startColumn, targetPos);
					
					factory.CreateParticleFX("merge", targetPos);
				}

				return merged;
			}

			return false;
		}

		public bool CanMerge(List<Entity> mergeables)
		{
			return mergeables.Count > 0 && dataProvider.CanMerge(mergeables[0].mergeable.id, mergeables.Count);
		}

		public List<Entity> CollectMergeables(string id, int row, int column, Entity ignore=null)
		{
			var mergeables = new List<Entity>();
			
			// No offset is zero, so an entity on the start cell is only reached back through a
			// matching neighbour.
			BuildMergeableList(id, row, column, mergeables, ignore);

			if(ignore != null && !mergeables.Contains(ignore) && ignore.hasMergeable)
			{
				if(string.Equals(ignore.mergeable.id, id))
				{
					mergeables.Add(ignore);
				}
			}

			return mergeables;
		}
		
		private void BuildMergeableList(string id, int row, int column, List<Entity> mergeables, Entity ignore)
		{
			for(int i = 0; i < MERGE_FOOTPRINT.GetLength(0); ++i)
			{
				int targetRow = MERGE_FOOTPRINT[i, 0] + row;
				int targetCol = MERGE_FOOTPRINT[i, 1] + column;
				
				var entity = gridController.GetEntity(targetRow, targetCol);
				// The check requires a non-null ignore, so a null ignore collects no neighbours at
				// all.
				if(entity != null && entity.hasMergeable 
				   			  	  && ignore != null
			   					  && entity != ignore 
				   				  && !mergeables.Contains(entity) && string.Equals(id, entity.mergeable.id))
				{
					// The Contains check stops revisits and so ends the recursion. For example,
					// with A-B-C in a row and a start next to A, the search adds A, then B from A,
					// then C from B, and finds B already listed when it reaches it from C.
					mergeables.Add(entity);
					BuildMergeableList(id, targetRow, targetCol, mergeables, ignore);
				}
			}
			
		}

		private void DestroyMergeableObjects(List<Entity> mergeables, Vector3 endPos)
		{
			foreach(var e in mergeables)
			{
				// The view reference is taken before the entity is destroyed. The view is then
				// made active, tweened onto the merge cell over 0.2 seconds, and deactivated when
				// the tween ends.
				var view = e.view.view;

				factory.DestroyGameEntity(e);

				view.SetActive(true);
				LeanTween.move(view, endPos, .2f).setOnComplete(() => 
				{
					view.SetActive(false);
				});
			}
		}

		private void SpawnObjects(string mergeId, int mergeSize, int row, int column, Vector3 initPos)
		{
			// Reward objects
			int quantity = 1 + dataProvider.GetMergeBonusObjectCount(mergeSize);
			var mergeReward = dataProvider.GetMergeResultObject(mergeId);
			if(mergeReward != null)
			{
				for(int i = 0; i < quantity; ++i)
				{
					PositionObject(mergeReward, row, column, initPos);
				}
			}

			// Leftovers
			int leftOvers = dataProvider.GetMergeLeftover(mergeSize);
			var leftOverObject = dataProvider.GetObject(mergeId);
			if(leftOverObject != null)
			{
				for(int i = 0; i < leftOvers; ++i)
				{
					PositionObject(leftOverObject, row, column, initPos);
				}
			}

			// Spawn phoenix
			phoenixSpawnController.SpawnPhoenixForMerge(mergeId, row, column, quantity - 1, leftOvers);

		}

		private void PositionObject(ObjectDataVO objectData, int row, int column, Vector3 initPos)
		{
			// Each object runs its own nearest-empty search from the merge cell. On a full board,
			// no object is spawned.
			var cell = gridController.GetClosestEmptyCell(row, column);
			
			if (cell != null)
			{
				var entity = factory.CreateGridEntity(objectData);
				// The object starts at the merge point, and PositionEntity then tweens it to its
				// cell.
				entity.view.view.transform.position = initPos;

				var cloud = entity.view.view.transform.FindChild("Cloud");
                if (cloud != null)
                { 
                    cloud.GetComponent<SpriteRenderer>().enabled = false; 
                }

				// Passing the entity itself as ignoreEntity keeps it from blocking its own
				// placement.
				gridController.PositionEntity(entity, cell.row, cell.column, entity);
			}
			else
			{
				Debug.Log("No free cells, will not spawn");
			}
		}

		private DataProvider dataProvider;
		private ObjectFactory factory;
		private IsoTransform isoTransform;
		private GridController gridController;
		private PhoenixSpawnController phoenixSpawnController;
	}
}
