// Written by hand in the form of the Entitas code generator's output for the game pool: the [Game]
// attribute, component indices, matchers, the pools and the Entity accessors that the project uses.
using UnityEngine;
using BrataRen.MergeKingdom.Components;
using BrataRen.MergeKingdom.Controllers;

namespace Entitas
{
	public class GameAttribute : System.Attribute
	{
	}

	/// <summary>
	/// Each number is one component's key in an entity's table; an Add method and its getter must
	/// use the same key, or the cast in the getter fails.
	/// </summary>
	public static class GameComponentIds
	{
		public const int Floating = 0;
		public const int Grid = 1;
		public const int Mergeable = 2;
		public const int Phoenix = 3;
		public const int View = 4;
	}

	/// <summary>
	/// Each matcher is AllOf over a single id, so it matches any entity holding that component,
	/// whatever else it has.
	/// </summary>
	public static class GameMatcher
	{
		public static readonly Matcher Floating = Matcher.AllOf(GameComponentIds.Floating);
		public static readonly Matcher Grid = Matcher.AllOf(GameComponentIds.Grid);
		public static readonly Matcher View = Matcher.AllOf(GameComponentIds.View);
	}

	public class Pools
	{
		/// <summary>
		/// GameManager.Start replaces this instance, so entities created through the earlier pool
		/// stay in that pool.
		/// </summary>
		public static Pools sharedInstance = new Pools();

		public readonly Pool game = new Pool();
	}

	public partial class Entity
	{
		/// <summary>
		/// Reading a component the entity lacks throws rather than giving null, so callers test the
		/// has property first, as ObjectFactory.DestroyGameEntity does with hasGrid.
		/// </summary>
		public FloatingComponent floating { get { return (FloatingComponent)GetComponent(GameComponentIds.Floating); } }
		public bool hasFloating { get { return HasComponent(GameComponentIds.Floating); } }

		public Entity AddFloating(string newId, float newMoveSpeed, float newLifeTime)
		{
			// Fails on an entity that already holds the component, and it returns the entity so
			// that calls chain, as in ObjectFactory.
			return AddComponent(GameComponentIds.Floating, new FloatingComponent { id = newId, moveSpeed = newMoveSpeed, lifeTime = newLifeTime });
		}

		public GridComponent grid { get { return (GridComponent)GetComponent(GameComponentIds.Grid); } }
		public bool hasGrid { get { return HasComponent(GameComponentIds.Grid); } }

		public Entity AddGrid(Cell newCell)
		{
			return AddComponent(GameComponentIds.Grid, new GridComponent { cell = newCell });
		}

		public MergeableComponent mergeable { get { return (MergeableComponent)GetComponent(GameComponentIds.Mergeable); } }
		public bool hasMergeable { get { return HasComponent(GameComponentIds.Mergeable); } }

		public Entity AddMergeable(string newId)
		{
			return AddComponent(GameComponentIds.Mergeable, new MergeableComponent { id = newId });
		}

		/// <summary>
		/// Phoenix has no has property or matcher; PhoenixSpawnController reads it only on the
		/// entity it just built with AddPhoenix.
		/// </summary>
		public PhoenixComponent phoenix { get { return (PhoenixComponent)GetComponent(GameComponentIds.Phoenix); } }

		public Entity AddPhoenix(string newId, float newMoveSpeed)
		{
			return AddComponent(GameComponentIds.Phoenix, new PhoenixComponent { id = newId, moveSpeed = newMoveSpeed });
		}

		public ViewComponent view { get { return (ViewComponent)GetComponent(GameComponentIds.View); } }
		public bool hasView { get { return HasComponent(GameComponentIds.View); } }

		public Entity AddView(GameObject newView)
		{
			return AddComponent(GameComponentIds.View, new ViewComponent { view = newView });
		}
	}
}
