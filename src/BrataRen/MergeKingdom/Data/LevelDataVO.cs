namespace BrataRen.MergeKingdom.Data
{
	public class LevelDataVO
	{
		public int rows;
		public int cols;
		/// <summary>
		/// Tile type ids, row by row.
		/// </summary>
		public int[] tiles;

		public int GetCellTypeId(int row, int column)
		{
			return tiles[row * cols + column];
		}
	}
}
