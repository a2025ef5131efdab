/*
 * Per-type tile settings, found by typeId, and the list the tiles data fills.
 */
using System.Collections.Generic;

namespace BrataRen.MergeKingdom.Data
{
	public class TileDataVO
	{
		public int typeId;
		public int deadLevel;
		public float deadHP;
		public float revivalScore;
	}

	public class TileListVO
	{
		public List<TileDataVO> tiles;
	}
}
