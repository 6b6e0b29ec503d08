/*
 * Registers the scenes and drives them all through initialization, content loading and disposal,
 * in the order the dictionary enumerates them. Scenes are stored by name but looked up by type;
 * the first scene assignable to the requested type wins. Switching scenes goes through
 * GameSceneGame's CurrentScene and NextScene.
 */
using Calratec.MainMenu;
using Calratec.Scenes.Intro;
using Calratec.Scenes.LoadingScreen;
using DorleZa.Shared.Helpers;
using System;
using System.Collections.Generic;

namespace Calratec.Scene
{
	public static class GameSceneManager
	{
		public static GameSceneGame GameSceneGame = null;

		public static readonly Dictionary<string, GameScene> Scenes = new();
		public static Func<Exception, bool> ErrorHandler = null;
		public static bool HasLoadedContent = false;

		/// <summary>
		/// Adding to the dictionary throws on a duplicate key, so calling this a second time
		/// throws.
		/// </summary>
		public static void SetUpScenes(GameSceneGame gameSceneGame)
		{
			GameSceneGame = gameSceneGame;
			
			CandideEngine candide = new();
			Scenes.Add("CandideEngine", candide);
			// The main menu and loading screen share one CandideEngine instance with the scene
			// registered under "CandideEngine".
			Scenes.Add("MainMenu", new MainMenu.MainMenu(candide));
			Scenes.Add("LoadingScreen", new LoadingScreen(candide));
			
			Scenes.Add("IntroScene", new IntroScene());
		}

		public static void Initialize(GameSceneGame gameSceneGame)
		{
			foreach (GameScene gameScene in Scenes.Values)
			{
				gameScene.Game = gameSceneGame;
				gameScene.Initialize();
			}
		}

		public static void LoadContent()
		{
			
			foreach (GameScene gameScene in Scenes.Values)
			{
				gameScene.LoadContent();
			}
			
			HasLoadedContent = true;
			// A current scene must already have been chosen; otherwise this line throws a null
			// reference.
			GameSceneGame.CurrentScene.OnSceneActivated();
		}

		public static void Dispose()
		{
			foreach (GameScene gameScene in Scenes.Values)
			{
				gameScene.Dispose(true);
			}
		}

		/// <summary>
		/// Returns null when no scene matches; a type matched by several scenes yields whichever is
		/// enumerated first.
		/// </summary>
		public static T Get<T>() where T : class
		{
			foreach (GameScene gameScene in Scenes.Values)
			{
				if (gameScene is T casted)
				{
					return casted;
				}
			}
			return null;
		}

		/// <summary>
		/// With no current scene, the switch is immediate; otherwise the scene is queued in
		/// NextScene and applied at the end of the next GameSceneGame.Update. An unknown type only
		/// logs a warning and leaves the scene unchanged.
		/// </summary>
		public static void SetCurrentScene<T>() where T : GameScene
		{
			foreach (GameScene gameScene in Scenes.Values)
			{
				if (gameScene is T casted)
				{
					if (GameSceneGame.CurrentScene == null)
					{
						GameSceneGame.CurrentScene = casted;
						return;
					}
					GameSceneGame.NextScene = casted;
					return;
				}
			}
			WarningHelper.Warning($"Could not find game scene {typeof(T)}");
		}
	}
}
