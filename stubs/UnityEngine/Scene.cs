// Stand-in for the Unity engine's scene and frame loop (not Unity itself, and no rendering): game
// objects and components, the frame loop that calls Start, Update, coroutines and LateUpdate, one touch
// that the host puts down, moves and lifts, an orthographic camera, raycasts against box colliders and
// scenes that the host builds by build index. Engine is the host's side of it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
	public class GameObject
	{
		public string name;
		public int layer;
		public readonly Transform transform;
		private bool activeSelf = true;
		private readonly List<Component> components = new List<Component>();

		public GameObject(string name)
		{
			this.name = name;
			transform = AddComponent<Transform>();
			Engine.objects.Add(this);
		}

		public bool activeInHierarchy
		{
			get { return activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
		}

		public void SetActive(bool value)
		{
			// Only sets the flag; Unity also calls OnEnable or OnDisable on the object's
			// behaviours, which this stub never calls.
			activeSelf = value;
		}

		public T AddComponent<T>() where T : Component, new()
		{
			// No Awake is called, here or later; Unity calls Awake on a new behaviour at once.
			var component = new T();
			component.gameObject = this;
			components.Add(component);
			return component;
		}

		public T GetComponent<T>() where T : Component
		{
			return components.OfType<T>().FirstOrDefault();
		}

		internal IEnumerable<MonoBehaviour> behaviours
		{
			get { return components.OfType<MonoBehaviour>(); }
		}
	}

	public class Component
	{
		public GameObject gameObject { get; internal set; }

		public Transform transform
		{
			get { return gameObject.transform; }
		}

		public T GetComponent<T>() where T : Component
		{
			return gameObject.GetComponent<T>();
		}
	}

	public class Behaviour : Component
	{
		public bool enabled = true;
	}

	public class Transform : Component
	{
		private Vector3 localPosition;
		private Transform parentTransform;
		private readonly List<Transform> children = new List<Transform>();

		public Vector3 position
		{
			get { return parent == null ? localPosition : parent.position + localPosition; }
			set { localPosition = parent == null ? value : value - parent.position; }
		}

		public Vector3 forward
		{
			get { return new Vector3(0, 0, 1); }
		}

		public Transform parent
		{
			get { return parentTransform; }
			set
			{
				// Keeps the local position, so the world position shifts by the parent's; Unity
				// keeps the world position by default.
				parentTransform = value;
				value.children.Add(this);
			}
		}

		public Transform FindChild(string name)
		{
			return children.FirstOrDefault(child => child.gameObject.name == name);
		}
	}

	public class SpriteRenderer : Behaviour
	{
	}

	public class BoxCollider : Component
	{
		public Vector3 size = new Vector3(1, 1, 1);
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool started;

		public void StartCoroutine(IEnumerator routine)
		{
			Engine.Resume(this, routine);
		}
	}

	public class WaitForSeconds
	{
		public readonly float seconds;

		public WaitForSeconds(float seconds)
		{
			this.seconds = seconds;
		}
	}

	public enum TouchPhase
	{
		Began,
		Moved,
		Stationary,
		Ended,
		Canceled
	}

	public struct Touch
	{
		public Vector2 position;
		public TouchPhase phase;
	}

	/// <summary>
	/// One finger; the mouse follows it, as Unity simulates the mouse from the first touch.
	/// </summary>
	public static class Input
	{
		internal static Touch? touch;

		public static int touchCount
		{
			get { return touch.HasValue ? 1 : 0; }
		}

		public static Vector3 mousePosition { get; internal set; }

		public static Touch GetTouch(int index)
		{
			// Ignores index and returns the one finger; Unity throws for an index at or past
			// touchCount.
			return touch.Value;
		}

		public static bool GetMouseButtonDown(int button)
		{
			return button == 0 && touchCount > 0 && touch.Value.phase == TouchPhase.Began;
		}

		public static bool GetMouseButtonUp(int button)
		{
			return button == 0 && touchCount > 0 && touch.Value.phase == TouchPhase.Ended;
		}
	}

	public static class Screen
	{
		public const int width = 800;
		public const int height = 600;
	}

	/// <summary>
	/// Orthographic, looking along +z; orthographicSize is half the screen's height in world units.
	/// </summary>
	public class Camera : Behaviour
	{
		public float orthographicSize = 5;

		public static Camera main
		{
			get
			{
				// Any enabled camera on an active object, the first created winning; Unity picks
				// the one tagged MainCamera.
				return Engine.objects.Where(o => o.activeInHierarchy).Select(o => o.GetComponent<Camera>())
					.FirstOrDefault(camera => camera != null && camera.enabled);
			}
		}

		private float unitsPerPixel
		{
			get { return orthographicSize * 2 / Screen.height; }
		}

		public Vector3 ScreenToWorldPoint(Vector3 position)
		{
			var eye = transform.position;
			return new Vector3(eye.x + (position.x - Screen.width / 2f) * unitsPerPixel,
			                   eye.y + (position.y - Screen.height / 2f) * unitsPerPixel, eye.z + position.z);
		}

		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			var eye = transform.position;
			return new Vector3((position.x - eye.x) / unitsPerPixel + Screen.width / 2f,
			                   (position.y - eye.y) / unitsPerPixel + Screen.height / 2f, position.z - eye.z);
		}

		public Vector3 ViewportToScreenPoint(Vector3 position)
		{
			return new Vector3(position.x * Screen.width, position.y * Screen.height, position.z);
		}

		public Ray ScreenPointToRay(Vector3 position)
		{
			return new Ray(ScreenToWorldPoint(position), transform.forward);
		}
	}

	public struct Ray
	{
		public Vector3 origin;
		public Vector3 direction;

		public Ray(Vector3 origin, Vector3 direction)
		{
			this.origin = origin;
			this.direction = direction;
		}
	}

	public struct RaycastHit
	{
		public Transform transform;
	}

	public static class Physics
	{
		/// <summary>
		/// Every active object on a masked layer whose box collider holds the ray's x and y.
		/// </summary>
		public static RaycastHit[] RaycastAll(Ray ray, float maxDistance, int layerMask)
		{
			// Ignores maxDistance and the ray's direction and tests x and y only; Unity casts
			// along the ray within maxDistance.
			return Engine.objects.Where(o => o.activeInHierarchy && (layerMask & 1 << o.layer) != 0).Where(o =>
			{
				var box = o.GetComponent<BoxCollider>();
				var centre = o.transform.position;
				return box != null && Math.Abs(ray.origin.x - centre.x) <= box.size.x / 2 && Math.Abs(ray.origin.y - centre.y) <= box.size.y / 2;
			}).Select(o => new RaycastHit { transform = o.transform }).ToArray();
		}
	}

	public static class LayerMask
	{
		private static readonly string[] layers = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "", "MapObject", "DragLayer" };

		public static int NameToLayer(string layerName)
		{
			return Array.IndexOf(layers, layerName);
		}
	}

	/// <summary>
	/// The host's side of the engine: scenes, frames, the finger and a reset between runs.
	/// </summary>
	public static class Engine
	{
		public const float frameTime = 1f / 30;
		internal static readonly List<GameObject> objects = new List<GameObject>();
		private static readonly Dictionary<int, Action> scenes = new Dictionary<int, Action>();
		private static readonly List<Tuple<MonoBehaviour, IEnumerator, float>> routines = new List<Tuple<MonoBehaviour, IEnumerator, float>>();

		public static IEnumerable<GameObject> Objects
		{
			get { return objects; }
		}

		public static void Reset()
		{
			objects.Clear();
			scenes.Clear();
			routines.Clear();
			LeanTween.Reset();
			Input.touch = null;
			Time.time = 0;
			Time.deltaTime = frameTime;
		}

		public static void RegisterScene(int buildIndex, Action build)
		{
			scenes[buildIndex] = build;
		}

		internal static void LoadScene(int buildIndex, LoadSceneMode mode)
		{
			if (mode == LoadSceneMode.Single)
			{
				objects.Clear();
			}
			scenes[buildIndex]();
		}

		public static void SetTouch(TouchPhase phase, Vector2 position)
		{
			Input.touch = new Touch { phase = phase, position = position };
			Input.mousePosition = position;
		}

		public static void Run(float seconds)
		{
			for (int i = 0; i < Math.Round(seconds / frameTime); ++i)
			{
				Step();
			}
		}

		public static void Step()
		{
			var behaviours = objects.Where(o => o.activeInHierarchy).SelectMany(o => o.behaviours).ToList();
			foreach (var behaviour in behaviours.Where(b => b.enabled && !b.started))
			{
				behaviour.started = true;
				Call(behaviour, "Start");
			}
			Each(behaviours, "Update");
			LeanTween.Update(Time.deltaTime);
			foreach (var routine in routines.ToList())
			{
				// An inactive object's coroutines wait until it is active again; Unity stops them
				// on deactivation.
				if (Time.time >= routine.Item3 && routine.Item1.gameObject.activeInHierarchy)
				{
					routines.Remove(routine);
					Resume(routine.Item1, routine.Item2);
				}
			}
			Each(behaviours, "LateUpdate");
			Time.time += Time.deltaTime;

			if (Input.touch.HasValue)
			{
				var touch = Input.touch.Value;
				Input.touch = touch.phase == TouchPhase.Ended ? (Touch?)null : new Touch { position = touch.position, phase = TouchPhase.Stationary };
			}
		}

		internal static void Resume(MonoBehaviour owner, IEnumerator routine)
		{
			if (routine.MoveNext())
			{
				var wait = routine.Current as WaitForSeconds;
				routines.Add(Tuple.Create(owner, routine, Time.time + (wait == null ? Time.deltaTime : wait.seconds)));
			}
		}

		private static void Each(List<MonoBehaviour> behaviours, string message)
		{
			foreach (var behaviour in behaviours.Where(b => b.enabled && b.gameObject.activeInHierarchy))
			{
				Call(behaviour, message);
			}
		}

		private static void Call(MonoBehaviour behaviour, string message)
		{
			var method = behaviour.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			if (method != null)
			{
				method.Invoke(behaviour, null);
			}
		}
	}
}

namespace UnityEngine.SceneManagement
{
	public enum LoadSceneMode
	{
		Single,
		Additive
	}

	public static class SceneManager
	{
		public static void LoadScene(int sceneBuildIndex, LoadSceneMode mode)
		{
			// Builds the scene at once, inside this call; Unity's LoadScene finishes on the next
			// frame.
			Engine.LoadScene(sceneBuildIndex, mode);
		}
	}
}

namespace UnityEngine.EventSystems
{
	public class EventSystem
	{
		/// <summary>
		/// Null unless assigned, since this stub creates no EventSystem; Unity sets it to the
		/// active one.
		/// </summary>
		public static EventSystem current { get; set; }
	}
}
