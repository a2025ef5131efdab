// Stand-in for the Entitas runtime (not Entitas itself): components held by index, a pool of
// entities, groups and "all of" matchers, and the system interfaces with the Systems list that runs them.
using System.Collections.Generic;
using System.Linq;

namespace Entitas
{
	public interface IComponent
	{
	}

	public interface ISystem
	{
	}

	public interface IInitializeSystem : ISystem
	{
		void Initialize();
	}

	public interface IExecuteSystem : ISystem
	{
		void Execute();
	}

	public class Systems
	{
		private readonly List<ISystem> systems = new List<ISystem>();

		public Systems Add(ISystem system)
		{
			systems.Add(system);
			return this;
		}

		public void Initialize()
		{
			foreach (var system in systems.OfType<IInitializeSystem>())
			{
				system.Initialize();
			}
		}

		public void Execute()
		{
			foreach (var system in systems.OfType<IExecuteSystem>())
			{
				system.Execute();
			}
		}
	}

	public partial class Entity
	{
		private readonly Dictionary<int, IComponent> components = new Dictionary<int, IComponent>();

		public Entity AddComponent(int index, IComponent component)
		{
			components.Add(index, component);
			return this;
		}

		public IComponent GetComponent(int index)
		{
			// A missing component throws KeyNotFoundException here, where Entitas throws its own
			// exception type.
			return components[index];
		}

		public bool HasComponent(int index)
		{
			return components.ContainsKey(index);
		}
	}

	public class Matcher
	{
		private int[] indices;

		public static Matcher AllOf(params int[] indices)
		{
			return new Matcher { indices = indices };
		}

		public bool Matches(Entity entity)
		{
			return indices.All(entity.HasComponent);
		}
	}

	public class Group
	{
		private readonly Pool pool;
		private readonly Matcher matcher;

		public Group(Pool pool, Matcher matcher)
		{
			this.pool = pool;
			this.matcher = matcher;
		}

		public Entity[] GetEntities()
		{
			return pool.GetEntities(matcher);
		}
	}

	public class Pool
	{
		private readonly List<Entity> entities = new List<Entity>();

		public Entity CreateEntity()
		{
			var entity = new Entity();
			entities.Add(entity);
			return entity;
		}

		public void DestroyEntity(Entity entity)
		{
			// Only drops the entity from the list and leaves its components readable, unlike
			// Entitas, where destroying an entity removes all its components.
			entities.Remove(entity);
		}

		public Group GetGroup(Matcher matcher)
		{
			return new Group(this, matcher);
		}

		/// <summary>
		/// A snapshot: entities may be destroyed while it is walked.
		/// </summary>
		public Entity[] GetEntities(Matcher matcher)
		{
			return entities.Where(matcher.Matches).ToArray();
		}
	}
}
