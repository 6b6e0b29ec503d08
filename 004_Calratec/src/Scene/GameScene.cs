/*
 * Base type for scenes: GameSceneGame forwards its lifecycle calls (Update, Draw, content loading,
 * focus and exit events) to whichever scene is current. GameSceneManager.Initialize assigns Game
 * just before calling Initialize, so the forwarding properties below throw until then.
 */
using Calratec.Graphics;
using Calratec.Sound;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using System;

namespace Calratec.Scene
{
	public abstract class GameScene
	{
		public GameSceneGame Game;

		public GameWindow Window => Game.Window;

		public ContentManager Content => Game.Content;

		public GraphicsDevice GraphicsDevice => Game.GraphicsDevice;

		public bool IsActive => Game.IsActive;

		public virtual void Dispose(bool disposing)
		{
		}

		/// <summary>
		/// Returning false makes GameSceneGame.BeginDraw return false, which tells MonoGame to skip
		/// Draw and EndDraw for that frame.
		/// </summary>
		public virtual bool BeginDraw()
		{
			return true;
		}

		/// <summary>
		/// Returning false stops GameSceneGame.EndDraw from calling base.EndDraw, so the frame is
		/// not presented.
		/// </summary>
		public virtual bool EndDraw()
		{
			return true;
		}

		public abstract void Update(GameTime gameTime);

		public abstract void Draw(GameTime gameTime);

		public abstract void LoadContent();

		public virtual void UnloadContent()
		{
		}

		public virtual void OnExiting(object sender, EventArgs args)
		{
		}

		public virtual void OnActivated(object sender, EventArgs args)
		{
		}

		public virtual void OnDeactivated(object sender, EventArgs args)
		{
		}
		
		/// <summary>
		/// Called when the scene becomes current, but only after GameSceneManager has loaded all
		/// content; before that, LoadContent activates the current scene itself.
		/// </summary>
		public virtual void OnSceneActivated()
		{
		}
		
		public virtual void OnSceneDeactivated()
		{
		}

		public virtual void OnDisplaySettingsChanged()
		{
		}

		public abstract void Initialize();
	}
}
