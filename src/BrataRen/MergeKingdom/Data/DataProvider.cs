using System.Collections.Generic;
using UnityEngine;

namespace BrataRen.MergeKingdom.Data
{
	public class DataProvider
	{
		/// <summary>
		/// Each full group of this many merged objects gives two results.
		/// </summary>
		private const int DOUBLE_MERGE_SIZE = 5;

		private GameConfig config;
		private List<ObjectDataVO> objects;
		private List<TileDataVO> tiles;

		public DataProvider()
		{
			config = GetData<GameConfig>("game_config");
			objects = GetData<ObjectListVO>("objects").objects;
			tiles = GetData<TileListVO>("tiles").tiles;
		}

		/// <summary>
		/// Reads Resources/Data/name.json.
		/// </summary>
		public T GetData<T>(string name)
		{
			return JsonUtility.FromJson<T>(Resources.Load<TextAsset>("Data/" + name).text);
		}

		public List<ObjectDataVO> GetSpawnableObjects(SpawnType spawnType)
		{
			return objects.FindAll(o => o.spawnType == spawnType);
		}

		public ObjectDataVO GetObject(string id)
		{
			return objects.Find(o => o.id == id);
		}

		public ObjectDataVO GetMergeResultObject(string id)
		{
			var data = GetObject(id);
			return data == null ? null : GetObject(data.mergeResult);
		}

		public LevelDataVO GetPlayerLevelData()
		{
			return GetData<LevelDataVO>("level");
		}

		public int GetDeadLevelForTile(int typeId)
		{
			return GetTile(typeId).deadLevel;
		}

		public float GetDeadHPForTile(int typeId)
		{
			return GetTile(typeId).deadHP;
		}

		public float GetRevivalScoreForTile(int typeId)
		{
			return GetTile(typeId).revivalScore;
		}

		private TileDataVO GetTile(int typeId)
		{
			return tiles.Find(t => t.typeId == typeId);
		}

		public bool CanMerge(string id, int count)
		{
			return GetMergeResultObject(id) != null && count >= config.mergeCount;
		}

		/// <summary>
		/// Results beyond the first: each full five merged give two, a remaining three give one.
		/// </summary>
		public int GetMergeBonusObjectCount(int mergeSize)
		{
			int rest = mergeSize % DOUBLE_MERGE_SIZE;
			return mergeSize / DOUBLE_MERGE_SIZE * 2 + (rest >= config.mergeCount ? 1 : 0) - 1;
		}

		/// <summary>
		/// Merged objects that go into no result and come back as they were.
		/// </summary>
		public int GetMergeLeftover(int mergeSize)
		{
			int rest = mergeSize % DOUBLE_MERGE_SIZE;
			return rest >= config.mergeCount ? rest - config.mergeCount : rest;
		}
	}
}
