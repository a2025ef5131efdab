/*
 * Drives the merge game end to end under xUnit. Each test's constructor reloads the scenes and
 * advances the shared engine clock past the loading screen. Tests then place entities through the
 * object factory, feed touch phases one frame at a time, and read back the grid pool. Touch points
 * come from isometric cell centres projected through the main camera, so a drag lands exactly on a
 * cell. Because engine state is static, tests run one at a time and rely on the reload in each
 * constructor.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

using Entitas;

using Analytics;
using BrataRen.Framework.Math;
using BrataRen.Framework.Services;
using BrataRen.Framework.Services.Analytics;
using BrataRen.MergeKingdom;
using BrataRen.MergeKingdom.Controllers;
using BrataRen.MergeKingdom.Data;

// The engine stand-in is static: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class GameTests
{
	/// <summary>
	/// Cells of the 6×5 level expected to be dead; every other cell is live. Thirty cells minus
	/// these four gives the 26 items a full board holds later.
	/// </summary>
	private static readonly int[][] deadCells = { new[] { 4, 4 }, new[] { 5, 0 }, new[] { 5, 3 }, new[] { 5, 4 } };

	private GridController grid;

	/// <summary>
	/// The host's scenes, run past the loading screen until the game scene has started.
	/// </summary>
	public GameTests()
	{
		Scenes.Load();
		// The loading test shows the loading root still active at 0.5 s and gone by 1.2 s, so the
		// grid controller can be read after this much time.
		Engine.Run(1.2f);
		grid = Scenes.gameManager.gridController;
	}

	private static T Service<T>()
	{
		return ServiceLocator.Instance.GetService<T>();
	}

	private static Vector3 At(int row, int column)
	{
		// Takes the world centre of a 1×1 footprint at (row, column) and converts it to screen
		// pixels, which is what Touch expects.
		return Camera.main.WorldToScreenPoint(Service<IsoTransform>().CartGridToIsoCellCenter(row, column, 1, 1));
	}

	private static void Touch(TouchPhase phase, Vector3 screen)
	{
		Engine.SetTouch(phase, new Vector2(screen.x, screen.y));
		// The game reads the touch only during the following frame, so every phase gets its own
		// step.
		Engine.Step();
	}

	private static void Drag(Vector3 from, Vector3 to)
	{
		Touch(TouchPhase.Began, from);
		Touch(TouchPhase.Moved, to);
		Touch(TouchPhase.Ended, to);
		// The extra second lets the dropped item glide into place and any merge finish before
		// assertions run.
		Engine.Run(1);
	}

	private Entity Place(string id, int row, int column)
	{
		var entity = Service<ObjectFactory>().CreateGridEntity(Service<DataProvider>().GetObject(id));
		grid.PositionEntity(entity, row, column);
		Engine.Run(.2f);
		return entity;
	}

	private static string[] Items()
	{
		// Turns each grid entity into an "id row column" string, such as "sapling 0 2", and sorts
		// the result so comparisons do not depend on pool order.
		return Pools.sharedInstance.game.GetEntities(GameMatcher.Grid)
			.Select(e => e.mergeable.id + " " + e.grid.cell.row + " " + e.grid.cell.column).OrderBy(s => s).ToArray();
	}

	private static Entity[] Floating()
	{
		return Pools.sharedInstance.game.GetEntities(GameMatcher.Floating);
	}

	private static void AssertNear(Vector3 expected, Vector3 actual)
	{
		// Fails once the positions are 0.01 or more apart; the message prints only x and y.
		Assert.True((expected - actual).magnitude < .01f, expected.x + "," + expected.y + " != " + actual.x + "," + actual.y);
	}

	[Fact]
	public void LoadingScreenHidesThenGameSceneStarts()
	{
		Scenes.Load();
		Engine.Run(.5f);
		Assert.True(Scenes.loadingRoot.activeInHierarchy);
		Assert.Null(Camera.main);

		Engine.Run(.7f);
		Assert.False(Scenes.loadingRoot.activeInHierarchy);
		Assert.NotNull(Scenes.gameManager.gridController);
	}

	[Fact]
	public void BoardFollowsTheLevelRowByRow()
	{
		for (int row = 0; row < 6; ++row)
		{
			for (int column = 0; column < 5; ++column)
			{
				var cell = grid.GetCell(row, column);
				Assert.Equal(new[] { row, column }, new[] { cell.row, cell.column });
				Assert.Equal(deadCells.Any(d => d[0] == row && d[1] == column), cell.IsDead());
			}
		}
		// No column 5: the lookup falls back to (0, 0).
		Assert.Equal(0, grid.GetCell(0, 5).column);
	}

	[Fact]
	public void FloatingObjectsSpawnOnTheirPeriodDriftAndKeepToCapacity()
	{
		// Nothing has spawned at 2.5 s but something has by 3.5 s, so the spawn period falls in
		// that window.
		Engine.Run(2.5f);
		Assert.Empty(Floating());

		Engine.Run(1);
		var first = Floating()[0].view.view;
		Assert.True(first.transform.FindChild("Cloud").GetComponent<SpriteRenderer>().enabled);
		var x = first.transform.position.x;
		Engine.Run(1);
		Assert.True(first.transform.position.x > x);

		for (int i = 0; i < 5; ++i)
		{
			Scenes.gameManager.floatingSpawnController.ForceSpawn();
		}
		// Capacity 3 is checked once a batch of one or two.
		Assert.InRange(Floating().Length, 3, 4);
	}

	[Fact]
	public void FloatingObjectExpiresOnlyOffScreen()
	{
		Scenes.gameManager.floatingSpawnController.ForceSpawn();
		var floating = Floating()[0];
		// A negative lifetime marks the object as expired. It is still kept while on screen at x
		// 400 and removed once moved to x 900.
		floating.floating.lifeTime = -1;
		floating.view.view.transform.position = Camera.main.ScreenToWorldPoint(new Vector3(400, 550, 0));
		Engine.Step();
		Assert.Contains(floating, Floating());

		floating.view.view.transform.position = Camera.main.ScreenToWorldPoint(new Vector3(900, 550, 0));
		Engine.Step();
		Assert.DoesNotContain(floating, Floating());
		Assert.False(floating.view.view.activeInHierarchy);
	}

	[Fact]
	public void CaughtFloatingObjectBecomesABoardItemWhereItIsDropped()
	{
		Scenes.gameManager.floatingSpawnController.ForceSpawn();
		var floating = Floating()[0];
		// Counted before the drag, so the check proves that catching removes exactly one floating
		// object.
		var spawned = Floating().Length;
		floating.view.view.transform.position = Camera.main.ScreenToWorldPoint(new Vector3(400, 550, 0));

		Drag(new Vector3(400, 550, 0), At(0, 0));

		Assert.Equal(new[] { "seed 0 0" }, Items());
		Assert.Equal(spawned - 1, Floating().Length);
		var item = Pools.sharedInstance.game.GetEntities(GameMatcher.Grid)[0].view.view;
		AssertNear(At(0, 0), Camera.main.WorldToScreenPoint(item.transform.position));
		Assert.False(item.transform.FindChild("Cloud").GetComponent<SpriteRenderer>().enabled);
	}

	[Fact]
	public void ClosestEmptyCellSkipsOccupiedAndDeadCellsAndIsNoneOnAFullBoard()
	{
		Place("tree", 5, 1);
		var cell = grid.GetClosestEmptyCell(5, 1);
		// Once (5,1) is occupied, (4,1) is the nearest live empty cell.
		Assert.Equal(new[] { 4, 1 }, new[] { cell.row, cell.column });

		// Keeps filling the nearest empty cell until none is left. The board then holds 26 trees,
		// and the random lookup also finds nothing.
		for (cell = grid.GetClosestEmptyCell(0, 0); cell != null; cell = grid.GetClosestEmptyCell(0, 0))
		{
			Place("tree", cell.row, cell.column);
		}
		Assert.Equal(26, Items().Length);
		Assert.Null(grid.GetRandomEmptyCell());
	}

	[Fact]
	public void DraggedItemMovesToAnEmptyCell()
	{
		var seed = Place("seed", 2, 2);

		Drag(At(2, 2), At(3, 3));

		Assert.Equal(new[] { "seed 3 3" }, Items());
		Assert.Null(grid.GetCell(2, 2).occupant);
		AssertNear(At(3, 3), Camera.main.WorldToScreenPoint(seed.view.view.transform.position));
	}

	[Fact]
	public void FourEqualNeighboursMergeIntoARewardAndALeftover()
	{
		// Three seeds in row 1, plus a fourth dropped at (0,2) beside (1,2), form a group of four.
		// That size gives no bonus and one leftover, so the result is a sapling at the drop cell
		// and a seed at (0,1).
		Place("seed", 1, 1);
		Place("seed", 1, 2);
		Place("seed", 1, 3);
		Place("seed", 3, 0);

		Drag(At(3, 0), At(0, 2));

		Assert.Equal(new[] { "sapling 0 2", "seed 0 1" }, Items());
		Assert.Null(grid.GetCell(1, 1).occupant);
		Assert.Contains(Engine.Objects, o => o.name == "merge");
	}

	/// <summary>
	/// For example, a group of 5 yields one bonus object and no leftover, while 8 yields two bonus
	/// objects.
	/// </summary>
	[Theory]
	[InlineData(3, 0, 0)]
	[InlineData(4, 0, 1)]
	[InlineData(5, 1, 0)]
	[InlineData(6, 1, 1)]
	[InlineData(8, 2, 0)]
	public void MergeSizeGivesBonusObjectsAndLeftovers(int mergeSize, int bonus, int leftovers)
	{
		var data = Service<DataProvider>();
		Assert.Equal(bonus, data.GetMergeBonusObjectCount(mergeSize));
		Assert.Equal(leftovers, data.GetMergeLeftover(mergeSize));
		Assert.True(data.CanMerge("seed", mergeSize));
	}

	[Fact]
	public void NoMergeBelowThreeOrAtTheTopOfAChain()
	{
		Place("seed", 0, 1);
		Place("seed", 2, 2);
		Place("tree", 1, 1);
		Place("tree", 1, 2);
		Place("tree", 3, 3);

		// The seed joins only its neighbour at (0,1), two below the minimum of three. The tree at
		// (1,3) makes three trees, but tree is the top of its chain, so both drops just move.
		Drag(At(2, 2), At(0, 0));
		Drag(At(3, 3), At(1, 3));

		Assert.Equal(new[] { "seed 0 0", "seed 0 1", "tree 1 1", "tree 1 2", "tree 1 3" }, Items());
	}

	[Fact]
	public void DropOnAnotherItemSwapsThem()
	{
		Place("seed", 0, 0);
		Place("sapling", 1, 1);

		Drag(At(0, 0), At(1, 1));

		Assert.Equal(new[] { "sapling 0 0", "seed 1 1" }, Items());
	}

	[Fact]
	public void DropOnADeadCellOrOffTheBoardSnapsBack()
	{
		var seed = Place("seed", 4, 3);

		// (5,3) is a dead cell, row 6 lies below the board, and column -3 lies left of it. Each
		// drop returns the seed to (4,3).
		Drag(At(4, 3), At(5, 3));
		Drag(At(4, 3), At(6, 3));
		Drag(At(4, 3), At(2, -3));

		Assert.Equal(new[] { "seed 4 3" }, Items());
		AssertNear(At(4, 3), Camera.main.WorldToScreenPoint(seed.view.view.transform.position));
	}

	[Fact]
	public void PhoenixesFromAMergeOfFiveReviveTheClosestDeadCell()
	{
		// Dropping the fifth seed at (4,2) merges five. The result is two saplings, and dead cell
		// (5,3) next to the drop cell comes back to life while (4,4) stays dead.
		Place("seed", 3, 2);
		Place("seed", 3, 3);
		Place("seed", 4, 1);
		Place("seed", 4, 3);
		Place("seed", 0, 0);

		Drag(At(0, 0), At(4, 2));

		Assert.Equal(new[] { "sapling 4 1", "sapling 4 2" }, Items());
		Assert.False(grid.IsCellDead(5, 3));
		Assert.True(grid.IsCellDead(4, 4));
		Drag(At(4, 2), At(5, 3));
		Assert.Equal(new[] { "sapling 4 1", "sapling 5 3" }, Items());
	}

	[Fact]
	public void DraggingEmptySpacePansTheCameraWhichGlidesThere()
	{
		var start = Camera.main.transform.position;

		// A 100-pixel drag leftwards moves the camera right only partly while the finger is down.
		// After release it glides to a full unit within 3 s.
		Touch(TouchPhase.Began, new Vector3(700, 100, 0));
		Touch(TouchPhase.Moved, new Vector3(600, 100, 0));
		Assert.InRange(Camera.main.transform.position.x, start.x + .01f, start.x + .9f);

		Touch(TouchPhase.Ended, new Vector3(600, 100, 0));
		Engine.Run(3);
		AssertNear(start + new Vector3(1, 0, 0), Camera.main.transform.position);
	}

	[Fact]
	public void AnalyticsEventsCarryTheGameIndexAndTheContextSettings()
	{
		// The stored game index 7 must show up as the string "7" in the event. Console output is
		// captured to check the logged settings line.
		PlayerPrefs.SetInt("game_index", 7);
		var log = new StringWriter();
		Console.SetOut(log);

		AnalyticsUtils.SendStartEvent("new");

		var sent = ((AdjustAnalytics)Service<IAnalytics>()).events.Last();
		Assert.Equal("start", sent.Key);
		Assert.Equal("new", sent.Value["type"]);
		Assert.Equal("7", sent.Value["game_index"]);
		Assert.Contains("YOUR_APPLICATION_ID Production", log.ToString());
	}

	[Fact]
	public void GridCoordinatesInvertCellCentres()
	{
		var iso = Service<IsoTransform>();
		for (int row = 0; row < 6; ++row)
		{
			for (int column = 0; column < 5; ++column)
			{
				var centre = iso.CartGridToIsoCellCenter(row, column, 1, 1);
				var gridPos = iso.GetCartesianGridCoordinatesAt(centre, true);
				// The returned vector holds the column in x and the row in y, the reverse of the
				// call's (row, column) order. With false, the raw y at a centre is row + 0.5; for
				// example, row 2 gives 2.5.
				Assert.Equal(new[] { column, row }, new[] { (int)gridPos.x, (int)gridPos.y });
				Assert.Equal(row + .5f, iso.GetCartesianGridCoordinatesAt(centre, false).y, 3);
			}
		}
	}
}
