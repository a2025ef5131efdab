using System.Collections.Generic;

using BrataRen.Framework.Math;

namespace BrataRen.MergeKingdom.Data
{
	public enum SpawnType
	{
		NONE,
		FLOATING
	}

	public class ObjectDataVO
	{
		public string id;
		public SpawnType spawnType;
		public float spawnPeriod;
		public int capacity;
		public IntRange quantityRange;
		public float moveSpeed;
		public float lifeTime;
		/// <summary>
		/// The id this object merges into; none at the top of a chain.
		/// </summary>
		public string mergeResult;
	}

	public class ObjectListVO
	{
		public List<ObjectDataVO> objects;
	}
}
