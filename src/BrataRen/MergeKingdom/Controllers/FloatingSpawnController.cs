/*
 * Spawns floating objects on timers just left of the screen near its top edge, drifts them to the
 * right, and removes them once their lifetime has run out and they are off screen. Initialize
 * reads the FLOATING spawn list and schedules each entry one period after the current time.
 * Execute then spawns the entries that are due and moves all floating entities. As a drag handler,
 * OnDragEnd turns a dropped floating object into the matching grid object on the empty cell
 * nearest the drop point. If no cell is free, the new object is discarded.
 */
using System.Collections.Generic;
using UnityEngine;

using Entitas;

using BrataRen.Framework.Math;
using BrataRen.Framework.Services;
using BrataRen.Framework.Services.Input;
using BrataRen.MergeKingdom.Components;
using BrataRen.MergeKingdom.Data;

namespace BrataRen.MergeKingdom.Controllers
{
	/// <summary>
	/// Spawn schedule for one entry. nextSpawnTime is an absolute Time.time value.
	/// </summary>
	public class SpawnableData
	{
		public float nextSpawnTime;
		public ObjectDataVO objectData;
	}

	public class FloatingSpawnController : IInitializeSystem, IExecuteSystem, IDragHandler
	{
		private float yViewportCoord
		{
			// A viewport y between 0.9 and 1.0, the top tenth of the screen.
			get { return .9f + Random.Range(0, .1f);}
		}

		private float xViewportCoord
		{
			// A viewport x from -0.4 to 0 places new objects at or left of the left screen edge,
			// so they drift into view.
			get { return Random.Range(-.4f, 0);}
		}

		/// <summary>
		/// Mostly rightward, dropping 0.05 units for each unit moved across.
		/// </summary>
		private Vector3 moveDirection = new Vector3(1, -.05f, 0);

		private DataProvider dataProvider;
		private ObjectFactory factory;
		private IsoTransform isoTransform;
		private List<ObjectDataVO> spawnables;
		private List<SpawnableData> spawnData;
		private GridController gridController;

		public FloatingSpawnController(GridController gridController)
		{
			this.gridController = gridController;
		}
		
		public void Initialize()
		{
			dataProvider = ServiceLocator.Instance.GetService<DataProvider>(); 
			factory = ServiceLocator.Instance.GetService<ObjectFactory>();
			isoTransform = ServiceLocator.Instance.GetService<IsoTransform>();

			InitSpawnables();
		}

		private void InitSpawnables()
		{
			spawnData = new List<SpawnableData>();
			spawnables = dataProvider.GetSpawnableObjects(SpawnType.FLOATING);

			foreach(var obj in spawnables)
			{
				var data = new SpawnableData
				{
					nextSpawnTime = Time.time + obj.spawnPeriod,
					objectData = obj
				};
				
				spawnData.Add(data);
			}
		}

		public void Execute()
		{
			foreach(var data in spawnData)
			{
				if (Time.time >= data.nextSpawnTime)
				{
					SpawnFloatingObject(data);
					
					// The next time is advanced from the previous due time, not from now, and it
					// advances even when capacity blocks the spawn. For example, with period 5,
					// due at 10 and checked at 17: this frame spawns and sets 15, and the next
					// frame spawns again and sets 20.
					data.nextSpawnTime += data.objectData.spawnPeriod;
				}
			}

			MoveFloatingObjects();
		}

		/// <summary>
		/// Spawns every entry immediately without changing its schedule. Capacity still applies.
		/// </summary>
		public void ForceSpawn()
		{
			foreach(var data in spawnData)
			{
				SpawnFloatingObject(data);
			}
		}

		private void SpawnFloatingObject(SpawnableData spawnData)
		{
			// Capacity is checked once per batch, not per object. With capacity 3, two already
			// present and a quantity of 2, four end up floating.
			if (CanSpawnObjects(spawnData.objectData.id, spawnData.objectData.capacity))
			{
				var quantity = spawnData.objectData.quantityRange.GetRange();
				for (int i = 0; i < quantity; ++i)
				{
					var entity = factory.CreateFloatingEntity(spawnData.objectData);

					var viewport = new Vector3(xViewportCoord, yViewportCoord, 0);
					Vector3 screenPos = Camera.main.ViewportToScreenPoint(viewport);
					Vector3 worldPos = Camera.main.ScreenToWorldPoint(screenPos);

					// The z is forced to 0, so objects lie on the z = 0 plane whatever depth the
					// camera conversion gave.
					worldPos.z = 0;

					entity.view.view.transform.position = worldPos;

					// Floating views show their Cloud child sprite. OnDragEnd and MergeController
					// hide it on grid objects.
					var cloud = entity.view.view.transform.FindChild("Cloud");
					cloud.gameObject.GetComponent<SpriteRenderer>().enabled = true; 
				}
			}
		}

		private bool CanSpawnObjects(string id, int capacity)
		{
			int objectsOnBoard = 0;

			var floatingObjects = Pools.sharedInstance.game.GetEntities(GameMatcher.Floating);
			
			foreach(var floats in floatingObjects)
			{
				if (string.Equals(floats.floating.id, id))
				{
					objectsOnBoard++;
				}
			}
			
			// Only floating entities with the same id count toward the capacity.
			return objectsOnBoard < capacity;
		}

		private void MoveFloatingObjects()
		{
			var floatingObjects = Pools.sharedInstance.game.GetEntities(GameMatcher.Floating);
			foreach(var floats in floatingObjects)
			{
				if(floats.hasView)
				{
					floats.view.view.transform.position += moveDirection * Time.deltaTime * floats.floating.moveSpeed;
				}

				// Removal needs both an expired lifetime and an off-screen position. An object
				// still visible when its lifetime ends keeps drifting until it leaves the screen.
				floats.floating.lifeTime -= Time.deltaTime;

				if(floats.floating.lifeTime < 0 && !Utils.IsPosInScreen(floats.view.view.transform.position))
				{
					factory.DestroyGameEntity(floats);
				}
			}
		}

		public bool OnDragStart(Entity entity)
		{
			return true;
		}

		public bool OnDragEnd(Entity entity)
		{
			if(entity != null && entity.hasFloating)
			{
				var posWorld = Camera.main.ScreenToWorldPoint(Utils.GetFingerTouch());
				// The drop point converted to Cartesian grid coordinates. Below, y is used as the
				// row and x as the column.
				var gridPos = isoTransform.GetCartesianGridCoordinatesAt(posWorld, true);

				var id = entity.floating.id;
				var dataVO = dataProvider.GetObject(id);
				// The grid entity is created before a free cell is known to exist. The else branch
				// destroys it again.
				var gridEntity = factory.CreateGridEntity(dataVO);
				// GetCell returns cell (0,0) for coordinates off the board, so a drop outside the
				// board searches from that corner.
				var cell = gridController.GetCell((int)gridPos.y, (int)gridPos.x);
				var emptyCell = gridController.GetClosestEmptyCell(cell);
				
				if(emptyCell != null)
				{
					factory.CreateParticleFX("tap", entity.view.view.transform.position);
				
					gridEntity.view.view.transform.position = entity.view.view.transform.position;
					
					var cloud = gridEntity.view.view.transform.FindChild("Cloud");
					cloud.gameObject.GetComponent<SpriteRenderer>().enabled = false; 
					
					gridController.PositionEntity(gridEntity, emptyCell.row, emptyCell.column);
				}
				else
				{
					factory.DestroyGameEntity(gridEntity);
				}

				// The floating entity is destroyed whether or not its grid object was placed.
				factory.DestroyGameEntity(entity);
			}

			return true;
		}
	}
}
