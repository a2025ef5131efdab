using UnityEngine;

namespace BrataRen.Framework.Math
{
	/// <summary>
	/// Isometric (diamond) projection of a cartesian grid: cell (row, column) spans rows row to row + 1
	/// and columns column to column + 1, and the grid's top corner is the world origin.
	/// </summary>
	public class IsoTransform
	{
		private float tileWidth;
		private float tileHeight;

		public IsoTransform(float tileWidth, float tileHeight)
		{
			this.tileWidth = tileWidth;
			this.tileHeight = tileHeight;
		}

		public Vector3 CartGridToIsoCellCenter(int row, int column, int width, int height)
		{
			float centreRow = row + height / 2f;
			float centreColumn = column + width / 2f;
			return new Vector3((centreColumn - centreRow) * tileWidth / 2, -(centreColumn + centreRow) * tileHeight / 2, 0);
		}

		/// <summary>
		/// x is the column and y the row; wholeCells floors both to the cell that holds the point.
		/// </summary>
		public Vector2 GetCartesianGridCoordinatesAt(Vector3 world, bool wholeCells)
		{
			float column = world.x / tileWidth - world.y / tileHeight;
			float row = -world.x / tileWidth - world.y / tileHeight;
			return wholeCells ? new Vector2(System.MathF.Floor(column), System.MathF.Floor(row)) : new Vector2(column, row);
		}
	}
}
