/*
 * Hosts the MonoGame loop and forwards it to one current scene, with GameSceneManager holding
 * every scene. The constructor registers the scenes and hooks device setup to pick the adapter
 * with the most dedicated VRAM. Scene switches requested through NextScene are applied at the end
 * of Update, so the new scene is updated before its first Draw.
 */
using Calratec.Graphics;
using Calratec.UserSettings;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Shared.Steam;
using System;
using System.Linq;
using System.Reflection;

namespace Calratec.Scene
{
	public class GameSceneGame : Game
	{
		public GameScene CurrentScene;
		public GameScene NextScene;
		public readonly GraphicsDeviceManager GraphicsDeviceManager;

		public GameSceneGame()
		{
			// Reads MonoGame's private "_adapter" field by reflection to reach the DXGI adapter;
			// builds without it (DesktopGL) find no field, and every adapter then reads 0 VRAM.
			adapterFieldInfo = typeof(GraphicsAdapter).GetField("_adapter", BindingFlags.Instance | BindingFlags.NonPublic);
			GraphicsAdapter.UseDriverType = GraphicsAdapter.DriverType.Hardware;

			GraphicsDeviceManager = new GraphicsDeviceManager(this){GraphicsProfile = GraphicsProfile.HiDef};
			// The handler starts from the default adapter and replaces it only on strictly more
			// memory, so on a tie (including all adapters reading 0) the default adapter is kept.
			GraphicsDeviceManager.PreparingDeviceSettings += delegate(object _, PreparingDeviceSettingsEventArgs e)
				{
					var highestAdapter = GraphicsAdapter.DefaultAdapter;  
					var highestMemory = GetVRAM(highestAdapter); 

					// Iterate through all graphics adapter instances on the host machine.
					// Pick the one with the highest amount of dedicated memory.
					foreach (var adapter in GraphicsAdapter.Adapters)
					{
						var memory = GetVRAM(adapter);
						if (memory > highestMemory)
						{
							highestAdapter = adapter;  
							highestMemory = memory;
						}
					}

					e.GraphicsDeviceInformation.Adapter = highestAdapter;
					e.GraphicsDeviceInformation.GraphicsProfile = GraphicsProfile.HiDef;
					// The match ignores case, so any adapter description containing "AMD" or "amd"
					// turns AmdMode on.
					if (highestAdapter.Description.Contains("amd", StringComparison.OrdinalIgnoreCase))
					{
						DeferredRenderer.AmdMode = true;
					}
				};
				Content.RootDirectory = "Content";

			// The scenes exist from construction onward, but they have no Game reference until
			// Initialize runs.
			GameSceneManager.SetUpScenes(this);
		}

		protected override void Dispose(bool disposing)
		{
			GameSceneManager.Dispose();
			base.Dispose(disposing);
		}

		protected override bool BeginDraw()
		{
			return CurrentScene.BeginDraw();
		}

		protected override void EndDraw()
		{
			if (CurrentScene.EndDraw())
			{
				base.EndDraw();
			}
		}

		protected override void Initialize()
		{
			// Alt+F4 does not close the window.
			Window.AllowAltF4 = false;
			// Scenes get their Game reference and run Initialize before base.Initialize, which in
			// MonoGame goes on to call LoadContent.
			GameSceneManager.Initialize(this);
			base.Initialize();
		}

		protected override void LoadContent()
		{
			GameSceneManager.LoadContent();
		}

		protected override void Draw(GameTime gameTime)
		{
			// The scene draws first; base.Draw then draws any registered game components on top.
			CurrentScene.Draw(gameTime);
			
			base.Draw(gameTime);
		}

		protected override void Update(GameTime gameTime)
		{
			SteamManager.Update();
			
			base.Update(gameTime);
			CurrentScene.Update(gameTime);
			
			// The switch happens after the old scene's Update. The new scene is then updated in
			// the same frame, so it never draws before its first Update.
			if (NextScene != null)
			{
				CurrentScene.OnSceneDeactivated();
				CurrentScene = NextScene;
				NextScene = null;
				// Before content has loaded, activation is left to GameSceneManager.LoadContent.
				if (GameSceneManager.HasLoadedContent)
				{
					CurrentScene.OnSceneActivated();
				}
				CurrentScene.Update(gameTime); 
			}
		}

		protected override void OnExiting(object sender, ExitingEventArgs args)
		{
			CurrentScene?.OnExiting(sender, args);
			base.OnExiting(sender, args);
		}

		protected override void OnActivated(object sender, EventArgs args)
		{
			GameUserSettings.OnGameRegainedFocus();
			CurrentScene?.OnActivated(sender, args);
			base.OnActivated(sender, args);
		}

		protected override void OnDeactivated(object sender, EventArgs args)
		{
			CurrentScene?.OnDeactivated(sender, args);
			base.OnDeactivated(sender, args);
		}

		private FieldInfo adapterFieldInfo;
		private long GetVRAM(GraphicsAdapter adapter)
		{
			// Returns 0 when the reflected field was not found or does not hold a DXGI Adapter1.
			if (adapterFieldInfo?.GetValue(adapter) is not SharpDX.DXGI.Adapter1 adapter1)
			{
				return 0;
			}
			return adapter1.Description1.DedicatedVideoMemory;
		}
	}
}
