/*
 * Two window base classes that close themselves when the local player moves out of range. IsOpen
 * follows the Showed and Closing events, and every Update checks it. With an attached entity, the
 * window closes when the distance exceeds CloseDistance or has no value. Otherwise, with an
 * attached area, it closes when the player's position falls outside the rectangle. The entity
 * check takes precedence when both are set.
 */
using DorleZa.Shared.Models;
using Microsoft.Xna.Framework;
using Shared.Entity;
using Calratec.GameModels;

namespace Calratec.CandideUI.ProximityWindows;

using Calratec.CandideUI.Containers;
using Calratec.CandideUI.Windows;
using Calratec.World;

public class CustomGraphicsProximityWindow : CandideCustomGraphicsWindow
{
	public bool IsOpen = false;

	public EntityWrapper?  AttachedEntity;
	public float           CloseDistance;

	public RectangleF?     AttachedArea;

	public CustomGraphicsProximityWindow(CustomBackgroundArgs args) : base(args)
	{
		this.Closing += (sender, a) => IsOpen = false;
		this.Showed  += (sender, b) => IsOpen = true;
	}

	public override void Update(GameTime gameTime)
	{
		if (IsOpen)
		{
			if (AttachedEntity != null)
			{
				var distance = WorldHandler.GetDistance(Globals.Game.Player, AttachedEntity);
				// A missing distance closes the window, the same as one beyond CloseDistance.
				if (!distance.HasValue || distance > this.CloseDistance)
				{
					this.Close();
				}
			}
			else if (AttachedArea.HasValue)
			{
				var area = AttachedArea.Value;
				var localPlayer = Globals.Game.Player;
				// The area check is skipped when there is no player or the player is removed, so
				// the window stays open in those cases.
				if (localPlayer != null && !localPlayer.Removed && !area.Contains(localPlayer.Position2))
				{
					this.Close();
				}
			}
		}

		// The base update runs every frame, whether or not Close was just called.
		base.Update(gameTime);
	}
}

public class ProximityWindow : CandideWindow
{
	public bool IsOpen = false;

	public EntityWrapper? AttachedEntity;
	public float          CloseDistance;

	public RectangleF? AttachedArea;

	public ProximityWindow(WindowGraphics graphics) : base(graphics)
	{
		this.Closing += (sender, args) => IsOpen = false;
		this.Showed += (sender, args) => IsOpen = true;
	}

	public override void Update(GameTime gameTime)
	{
		if (IsOpen && AttachedEntity != null)
		{
			var distance = WorldHandler.GetDistance(Globals.Game.Player, AttachedEntity);
			if (!distance.HasValue || distance > this.CloseDistance)
			{
				this.Close();
			}
		}
		else if (IsOpen && AttachedArea.HasValue)
		{
			// A hand-written bounds test in which a position exactly on an edge counts as inside.
			// For example, with area X = 10 and Width = 5, a player at X = 15 stays open and one
			// at X = 15.1 closes it.
			if (Globals.Game.Player != null && (Globals.Game.Player.Position2.X < AttachedArea.Value.X || Globals.Game.Player.Position2.Y < AttachedArea.Value.Y || Globals.Game.Player.Position2.X > AttachedArea.Value.X + AttachedArea.Value.Width
			 || Globals.Game.Player.Position2.Y > AttachedArea.Value.Y + AttachedArea.Value.Height))
			{
				this.Close();
			}
		}
		base.Update(gameTime);
	}
}
