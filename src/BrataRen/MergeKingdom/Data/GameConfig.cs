namespace BrataRen.MergeKingdom.Data
{
	public class GameConfig
	{
		/// <summary>
		/// Raycast layers in the order a touch tries them.
		/// </summary>
		public string[] layerPriority;
		public int mergeCount;
		public float tileWidth;
		public float tileHeight;
	}
}
