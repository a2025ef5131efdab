/*
 * Holds the board as a list of Cell objects sized from the player's level data. It answers lookups
 * by row and column, occupancy and dead-cell checks, and searches for the nearest empty or dead
 * cell. Occupancy is read from Grid entities in the game pool, while each Cell also keeps an
 * occupant reference that PositionEntity updates. PositionEntity reassigns an entity's cell when
 * the target is free, and in every case tweens the view to the center of the entity's current
 * cell. The constructor needs DataProvider and IsoTransform already registered, and Initialize
 * must run before any cell query.
 */
using System;
using System.Collections.Generic;
using Entitas;
using UnityEngine;

using BrataRen.Framework.Math;
using BrataRen.Framework.Services;
using BrataRen.MergeKingdom.Components;
using BrataRen.MergeKingdom.Data;
using Random=UnityEngine.Random;

namespace BrataRen.MergeKingdom.Controllers
{
	[Serializable]
	public class Cell
	{
		public int typeId;
		public int row;
		public int column;
		public Entity occupant;

		public int deadLevel;
		public float deadHP;
		public float revivalScore;

		/// <summary>
		/// A cell is dead while deadHP is above zero, so a tile whose data gives 0 HP starts alive.
		/// </summary>
		public bool IsDead()
		{
			return deadHP > 0;
		}
	}

	public class GridController : IInitializeSystem
	{
		public GridController()
		{
			dataProvider = ServiceLocator.Instance.GetService<DataProvider>();
			isoTransform = ServiceLocator.Instance.GetService<IsoTransform>();
			// Rows and columns are fixed here from the level data and do not change later.
			levelData = dataProvider.GetPlayerLevelData();
			
			this.rows = levelData.rows;
			this.columns = levelData.cols;
		}

		public int rows
		{
			get;
			private set;
		}

		public int columns
		{
			get;
			private set;
		}
		
		public void Initialize()
		{
			cells = new List<Cell>();
			
			// Cells are added row by row, so cell (r, c) sits at index r * columns + c.
			for (int i = 0; i < rows; ++i)
			{
				for (int j = 0; j < columns; ++j)
				{
					CreateCell(i, j);
				}
			}
		}

		private Cell CreateCell(int row, int column)
		{
			var cell = new Cell();
			cell.row = row;
			cell.column = column;

			cell.typeId = levelData.GetCellTypeId(row, column);

			cell.deadLevel = dataProvider.GetDeadLevelForTile(cell.typeId);
			cell.deadHP = dataProvider.GetDeadHPForTile(cell.typeId);
			cell.revivalScore = dataProvider.GetRevivalScoreForTile(cell.typeId);

			cells.Add(cell);

			return cell;
		}

		/// <summary>
		/// Linear search. Any invalid coordinate falls back to cell (0,0), so callers always get a
		/// cell back, even for positions off the board.
		/// </summary>
		public Cell GetCell(int row, int column)
		{
			if (IsValidCell(row, column))
			{
				foreach(var cell in cells)
				{
					if (cell.row == row && cell.column == column)
					{
						return cell;
					}
				}
			}
			
			return GetCell(0, 0);
		}

		/// <summary>
		/// The result is true when a Grid entity sits on the cell and is not ignoreEntity. The
		/// nested loops only reach that check at the matching row and column. Invalid coordinates
		/// read as unoccupied.
		/// </summary>
		public bool IsOccupied(int row, int column, Entity ignoreEntity=null)
		{
			if (IsValidCell(row, column))
			{
				for(int i = 0; i < columns; ++i)
				{
					for(int j = 0; j < rows; ++j)
					{
						if (i == column && j == row && IsValidCell(j, i))
						{
							var entity = GetEntity(j, i);
							return entity != null && (ignoreEntity == null || ignoreEntity != entity);
						}
					}
				}
			}
			return false;
		}

		public bool IsValidCell(int row, int column)
		{
			return IsValidRow(row) && IsValidColumn(column);
		}

		public bool IsValidRow(int row)
		{
			return row < rows && row >= 0; 
		}

		public bool IsValidColumn(int column)
		{
			return column < columns && column >= 0;
		}

		public Entity GetEntity(int row, int column)
		{
			if (IsValidCell(row, column))
			{
				// Occupancy comes from the entities' Grid components, not from Cell.occupant.
				var gridEntities = Pools.sharedInstance.game.GetEntities(GameMatcher.Grid);
				foreach (var entity in gridEntities)
				{
					if (entity.hasGrid && entity.grid.cell.row == row && entity.grid.cell.column == column)
					{
						return entity;
					}
				}
			}
			return null;
		}
		
		public bool PositionEntity(Entity entity)
		{
			return PositionEntity(entity, entity.grid.cell.row, entity.grid.cell.column, entity);
		}
		
		public bool PositionEntity(Entity entity, int row, int column, Entity ignoreEntity=null)
		{
			// A collision needs an occupant other than ignoreEntity. Only then is the entity's
			// cell left as it was.
			bool hasCollided = IsOccupied(row, column, ignoreEntity) && entity.hasGrid;
			if (!hasCollided)
			{	
				var gridCell = GetCell(row, column);
				// The old cell's occupant is cleared only if it still points at this entity, so a
				// swap partner already written there is kept.
				if (entity.grid.cell.occupant == entity)
				{
					entity.grid.cell.occupant = null;
				}
				entity.grid.cell = gridCell;
				gridCell.occupant = entity;
			}
			// Running tweens are cancelled first. The view then moves to its cell center over 0.1
			// seconds, which, after a collision, is its old cell, so the item slides back.
			LeanTween.cancel(entity.view.view);
			LeanTween.move(entity.view.view, isoTransform.CartGridToIsoCellCenter(entity.grid.cell.row, entity.grid.cell.column, 1, 1), .1f);
			return !hasCollided;
		}
		
		public bool PositionEntityAndPersist(Entity gridObject, int row, int column, Entity ignoreEntity=null)
		{
			return PositionEntity(gridObject, row, column, ignoreEntity);
		}
		
		/// <summary>
		/// Picks at random among cells with no occupant reference that are not dead. Returns null
		/// when there are none.
		/// </summary>
		public Cell GetRandomEmptyCell()
		{
			List<Cell> cellList = cells.FindAll(delegate(Cell o) {
        		return (o.occupant == null && !o.IsDead());
    		});
			return cellList.Count > 0 ? cellList[Random.Range(0, cellList.Count)] : null;
		}

		public bool IsCellDead(int row, int col)
		{
			// Off-board coordinates count as dead, which is how drops outside the board are
			// rejected.
			return IsValidCell(row, col) ? GetCell(row, col).IsDead() : true;
		}

		/// <summary>
		/// Copies the cells and sorts them by deadHP. Every index is then visited exactly once, and
		/// the nearest dead cell by straight-line distance is kept. Ties keep the cell visited
		/// first.
		/// </summary>
		public Cell GetClosestDeadCell(int row, int col)
		{
			var sortedCells = new List<Cell>(this.cells);
			sortedCells.Sort((x, y) => x.deadHP.CompareTo(y.deadHP));

			float minDistance = float.MaxValue;
			Vector2 targetPosition = new Vector2(row, col);
			Cell closest = null;
			for (int j = 0; j < columns; j++)
			{
				for (int i = 0; i < rows; i++)
				{
					var cell = sortedCells[i * columns + j];
					
					Vector2 cellPosition = new Vector2(cell.row, cell.column);
					float distance = Vector2.Distance(targetPosition, cellPosition);
					
					if (distance < minDistance && IsValidCell(cell.row, cell.column) && IsCellDead(cell.row, cell.column))
					{
						closest = cell;
						minDistance = distance;
					}
				}
			}
			
			return closest;
		}
		
		public Cell GetClosestEmptyCell(Cell cell)
		{
			return GetClosestEmptyCell(cell.row, cell.column);
		}
		
		/// <summary>
		/// Scans column by column and keeps the first strictly nearer free, live cell. Returns null
		/// for an invalid start or a full board. For example, from an occupied (2,2) with (2,1) and
		/// (1,2) both free, (2,1) wins because column 1 is scanned first.
		/// </summary>
		public Cell GetClosestEmptyCell(int row, int column)
		{
			Cell closest = null;
			
			if (IsValidCell(row, column))
			{
				float minDistance = float.MaxValue;
				Vector2 targetPosition = new Vector2(row, column);
				
				for (int j = 0; j < columns; j++)
				{
					for (int i = 0; i < rows; i++)
					{
						Vector2 cellPosition = new Vector2(i, j);
						float distance = Vector2.Distance(targetPosition, cellPosition);
						
						// Occupancy here ignores no entity, so an entity looking for a cell does
						// not see its own cell as free.
						if (distance < minDistance && IsValidCell(i, j) && !IsOccupied(i, j) && !IsCellDead(i, j))
						{
							closest = GetCell(i, j);
							minDistance = distance;
						}
					}
				}
			}
			
			return closest;
		}

		private IsoTransform isoTransform;
		private DataProvider dataProvider;
		
		private List<Cell> cells;
		
		private LevelDataVO levelData;
	}
}
