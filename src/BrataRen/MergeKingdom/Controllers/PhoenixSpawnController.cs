using UnityEngine;

using Entitas;

using BrataRen.Framework.Math;
using BrataRen.Framework.Services;
using BrataRen.MergeKingdom.Data;

namespace BrataRen.MergeKingdom.Controllers
{
	/// <summary>
	/// Phoenixes fly from a merge to the closest dead cell; each one that arrives takes one dead HP.
	/// </summary>
	public class PhoenixSpawnController
	{
		private const string PHOENIX_ID = "phoenix";

		private GridController gridController;
		private ObjectFactory factory;
		private IsoTransform isoTransform;
		private ObjectDataVO phoenixData;

		public PhoenixSpawnController(GridController gridController)
		{
			this.gridController = gridController;
			factory = ServiceLocator.Instance.GetService<ObjectFactory>();
			isoTransform = ServiceLocator.Instance.GetService<IsoTransform>();
			phoenixData = ServiceLocator.Instance.GetService<DataProvider>().GetObject(PHOENIX_ID);
		}

		/// <summary>
		/// One phoenix for each reward object while the board has a dead cell; leftovers send none.
		/// </summary>
		public void SpawnPhoenixForMerge(string mergeId, int row, int column, int bonusObjects, int leftOvers)
		{
			for (int i = 0; i < 1 + bonusObjects; ++i)
			{
				var target = gridController.GetClosestDeadCell(row, column);
				if (target == null)
				{
					return;
				}

				SpawnPhoenix(mergeId, isoTransform.CartGridToIsoCellCenter(row, column, 1, 1), target);
			}
		}

		private void SpawnPhoenix(string mergeId, Vector3 startPos, Cell target)
		{
			var entity = Pools.sharedInstance.game.CreateEntity()
				.AddPhoenix(mergeId, phoenixData.moveSpeed)
				.AddView(factory.CreateView(PHOENIX_ID, "Default"));
			var view = entity.view.view;
			view.transform.position = startPos;

			var endPos = isoTransform.CartGridToIsoCellCenter(target.row, target.column, 1, 1);
			LeanTween.move(view, endPos, (endPos - startPos).magnitude / entity.phoenix.moveSpeed).setOnComplete(() =>
			{
				target.deadHP -= 1;
				factory.DestroyGameEntity(entity);
			});
		}
	}
}
