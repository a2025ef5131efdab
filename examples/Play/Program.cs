// The host's part, standing in for the Unity player and the game's two scene files: it builds each
// scene's objects, loads scene 0 and drives the engine stand-in's frames and finger from standard input.
using System;
using System.Globalization;
using UnityEngine;
using UnityEngine.SceneManagement;

using BrataRen.MergeKingdom;
using BrataRen.MergeKingdom.Controllers;

public static class Scenes
{
	public static GameObject loadingRoot;
	public static GameManager gameManager;

	/// <summary>
	/// A fresh engine with both scenes registered and scene 0 loaded.
	/// </summary>
	public static void Load()
	{
		Engine.Reset();
		Engine.RegisterScene(0, BuildLoadingScene);
		Engine.RegisterScene(1, BuildGameScene);
		SceneManager.LoadScene(0, LoadSceneMode.Single);
	}

	private static void BuildLoadingScene()
	{
		loadingRoot = new GameObject("Loading");
		loadingRoot.AddComponent<SpriteRenderer>();
		var loader = loadingRoot.AddComponent<Loader>();
		loader.loadingSceneRoot = loadingRoot;
		loader.loadingTimeOut = 1;
	}

	private static void BuildGameScene()
	{
		// Sees the whole board, whose top corner is the world origin.
		var camera = new GameObject("Main Camera");
		camera.transform.position = new Vector3(-.3f, -1.3f, -10);
		camera.AddComponent<Camera>().orthographicSize = 3;
		camera.AddComponent<CameraController>().lerpAmount = 5;

		gameManager = new GameObject("GameManager").AddComponent<GameManager>();
	}
}

public static class Program
{
	public static void Main()
	{
		Scenes.Load();
		var finger = new Vector2();
		string line;
		while ((line = Console.ReadLine()) != null)
		{
			var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
			if (words.Length == 0)
			{
				continue;
			}
			if (words.Length == 3)
			{
				finger = new Vector2(float.Parse(words[1], CultureInfo.InvariantCulture), float.Parse(words[2], CultureInfo.InvariantCulture));
			}

			switch (words[0])
			{
				case "wait":
					Engine.Run(float.Parse(words[1], CultureInfo.InvariantCulture));
					break;
				case "down":
					Touch(TouchPhase.Began, finger);
					break;
				case "move":
					Touch(TouchPhase.Moved, finger);
					break;
				case "up":
					Touch(TouchPhase.Ended, finger);
					break;
				case "show":
					Show();
					break;
				default:
					Console.WriteLine("commands: wait SECONDS, down X Y, move X Y, up, show");
					break;
			}
		}
	}

	/// <summary>
	/// The finger's phase lasts one frame.
	/// </summary>
	private static void Touch(TouchPhase phase, Vector2 position)
	{
		Engine.SetTouch(phase, position);
		Engine.Step();
	}

	/// <summary>
	/// What a renderer would draw: each active object with an enabled sprite, at its screen position.
	/// </summary>
	private static void Show()
	{
		Console.WriteLine("time {0:0.00}", Time.time);
		foreach (var gameObject in Engine.Objects)
		{
			var sprite = gameObject.GetComponent<SpriteRenderer>();
			if (gameObject.activeInHierarchy && sprite != null && sprite.enabled)
			{
				var screen = Camera.main == null ? gameObject.transform.position : Camera.main.WorldToScreenPoint(gameObject.transform.position);
				Console.WriteLine("  {0} ({1:0}, {2:0})", gameObject.name, screen.x, screen.y);
			}
		}
	}
}
