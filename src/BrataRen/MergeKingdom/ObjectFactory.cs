using UnityEngine;

using Entitas;

using BrataRen.Framework.Services;
using BrataRen.MergeKingdom.Controllers;
using BrataRen.MergeKingdom.Data;

namespace BrataRen.MergeKingdom
{
	/// <summary>
	/// Builds the game's entities and their views; views are blank placeholders for the art.
	/// </summary>
	public class ObjectFactory
	{
		private Vector3 colliderSize;

		public ObjectFactory()
		{
			var config = ServiceLocator.Instance.GetService<DataProvider>().GetData<GameConfig>("game_config");
			// The largest box that fits a cell's diamond without reaching into a neighbour's.
			colliderSize = new Vector3(config.tileWidth / 2, config.tileHeight, 1);
		}

		/// <summary>
		/// The grid cell starts off the board, so no board cell counts the item until it is positioned.
		/// </summary>
		public Entity CreateGridEntity(ObjectDataVO data)
		{
			return Pools.sharedInstance.game.CreateEntity()
				.AddMergeable(data.id)
				.AddView(CreateView(data.id, "MapObject"))
				.AddGrid(new Cell { row = -1, column = -1 });
		}

		public Entity CreateFloatingEntity(ObjectDataVO data)
		{
			return Pools.sharedInstance.game.CreateEntity()
				.AddFloating(data.id, data.moveSpeed, data.lifeTime)
				.AddView(CreateView(data.id, "DragLayer"));
		}

		public GameObject CreateView(string name, string layerName)
		{
			var view = new GameObject(name);
			view.layer = LayerMask.NameToLayer(layerName);
			view.AddComponent<SpriteRenderer>();
			view.AddComponent<BoxCollider>().size = colliderSize;

			var cloud = new GameObject("Cloud");
			cloud.AddComponent<SpriteRenderer>();
			cloud.transform.parent = view.transform;
			return view;
		}

		/// <summary>
		/// A placeholder effect that hides itself after half a second.
		/// </summary>
		public void CreateParticleFX(string name, Vector3 position)
		{
			var effect = new GameObject(name);
			effect.transform.position = position;
			effect.AddComponent<SpriteRenderer>();
			LeanTween.move(effect, position, .5f).setOnComplete(() => effect.SetActive(false));
		}

		/// <summary>
		/// Hides the view, which stays for whoever still holds it, frees the entity's cell and destroys the entity.
		/// </summary>
		public void DestroyGameEntity(Entity entity)
		{
			if (entity.hasGrid && entity.grid.cell.occupant == entity)
			{
				entity.grid.cell.occupant = null;
			}
			entity.view.view.SetActive(false);
			Pools.sharedInstance.game.DestroyEntity(entity);
		}
	}
}
