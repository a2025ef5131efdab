/*
 * Boots the game scene on its first frame. It prepares the context data and a fresh entity pool,
 * registers services in the shared locator, then builds the controllers and chains them into one
 * Systems list that every Update runs. Services must be registered before the controllers are
 * built, since PhoenixSpawnController fetches ObjectFactory, IsoTransform and DataProvider in its
 * constructor. DataProvider must also precede ObjectFactory, whose constructor asks the locator
 * for it.
 */
using UnityEngine;

using Entitas;

using Analytics;
using BrataRen.Framework.Math;
using BrataRen.Framework.Services;
using BrataRen.Framework.Services.Analytics;
using BrataRen.Framework.Services.Database;
using BrataRen.Framework.Services.Input;
using BrataRen.MergeKingdom.Controllers;
using BrataRen.MergeKingdom.Data;

namespace BrataRen.MergeKingdom
{
	/// <summary>
	/// The start of the game scene: registers the services, joins the controllers and runs them.
	/// </summary>
	public class GameManager : MonoBehaviour
	{
		/// <summary>
		/// Assigned in Start, so both stay null until the first frame has run.
		/// </summary>
		public GridController gridController;
		public FloatingSpawnController floatingSpawnController;

		private Systems systems;

		void Start()
		{
			ContextInitializer.Initialize();
			// A new pool replaces the static one, so entities from an earlier run are not seen.
			Pools.sharedInstance = new Pools();

			var services = ServiceLocator.Instance;
			var dataProvider = new DataProvider();
			// game_config is read again here for the tile size, apart from DataProvider's own
			// private copy.
			var config = dataProvider.GetData<GameConfig>("game_config");
			var input = new InputProvider();
			services.RegisterService(dataProvider);
			services.RegisterService(new IsoTransform(config.tileWidth, config.tileHeight));
			services.RegisterService(new ObjectFactory());
			services.RegisterService(input);
			services.RegisterService<IDataStore>(new PlayerPrefsDataStore());
			services.RegisterService<IAnalytics>(new AdjustAnalytics());

			gridController = new GridController();
			var mergeController = new MergeController(gridController, new PhoenixSpawnController(gridController));
			var gameController = new GameController(gridController, mergeController);
			floatingSpawnController = new FloatingSpawnController(gridController);
			// Camera.main must already carry a CameraController, so the camera has to be built
			// before this object starts.
			var draggingController = new DraggingController(gridController, Camera.main.GetComponent<CameraController>());
			draggingController.AddDragHandler(gameController);
			draggingController.AddDragHandler(floatingSpawnController);

			// Input first, so a touch that goes down or up this frame reaches dragging in the same frame.
			systems = new Systems()
				.Add(input)
				.Add(gridController)
				.Add(mergeController)
				.Add(gameController)
				.Add(floatingSpawnController)
				.Add(draggingController);
			// Initialize runs once, only for systems that implement it, and Update then executes
			// them in the order added.
			systems.Initialize();
		}

		void Update()
		{
			systems.Execute();
		}
	}
}
