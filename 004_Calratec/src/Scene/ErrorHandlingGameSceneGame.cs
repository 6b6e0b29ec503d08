/*
 * Runs each frame's Update, Draw and EndDraw inside try/catch and offers any exception to
 * GameSceneManager.ErrorHandler. The exception is rethrown only when a handler is set and returns
 * false; it is swallowed when the handler returns true and also when no handler is set.
 */
using Microsoft.Xna.Framework;
using System;

namespace Calratec.Scene
{
	public class ErrorHandlingGameSceneGame : GameSceneGame
	{
		protected override void EndDraw()
		{
			try
			{
				if (CurrentScene.EndDraw())
				{
					base.EndDraw();
				}
			}
			catch (Exception ex)
			{
				if (GameSceneManager.ErrorHandler != null && !GameSceneManager.ErrorHandler.Invoke(ex))
				{
					throw;
				}
			}
		}

		protected override void Draw(GameTime gameTime)
		{
			try
			{
				base.Draw(gameTime);
			}
			catch (Exception ex)
			{
				if (GameSceneManager.ErrorHandler != null && !GameSceneManager.ErrorHandler.Invoke(ex))
				{
					throw;
				}
			}
		}

		protected override void Update(GameTime gameTime)
		{
			try
			{
				base.Update(gameTime);
			}
			catch (Exception ex)
			{
				if (GameSceneManager.ErrorHandler != null && !GameSceneManager.ErrorHandler.Invoke(ex))
				{
					throw;
				}
			}
		}

		protected override void OnExiting(object sender, ExitingEventArgs args)
		{
			// Once the handler is cleared, exceptions caught by the overrides above are swallowed
			// instead of being passed to it.
			GameSceneManager.ErrorHandler = null;
			base.OnExiting(sender, args);
		}
	}
}
