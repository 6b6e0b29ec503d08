/*
 * Singleton player mode for operating a vehicle entity. EnterVehicleAndSetModeManager stores the
 * vehicle id and VehicleMode on Instance, switches to this mode and sends an enter message, and
 * OnEntering picks an input controller from VehicleMode. Steering modes get movement through the
 * OnUpdateMovement callback, which forwards input to VehicleManager and centres the camera on the
 * vehicle. RTS mode instead aims a catapult at the cursor in Update, throttled by a timer and a
 * minimum change. Leaving goes through SendExit, which sends a single leave message guarded by
 * _sentExit, then Exit returns to the standard mode, and OnLeaving clears EntityId.
 */
using System;
using Calratec.CandideUI;
using Calratec.Entities.Controllers.Other;
using Calratec.GameModels;
using Calratec.GameModels.Managers;
using Calratec.GameModels.Services;
using Calratec.Input;
using DorleZa.Shared.Graphics;
using DorleZa.Shared.Helpers;
using ObteRa.Entities.ControllerSets.Catapult;
using ObteRa.MessageModels.Vehicles;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Shared.Combat;
using Shared.Entity;
using Shared.Models.Vehicles;

namespace Calratec.PlayerMode.Vehicle;

public class VehicleModeManager : AbstractModeManager
{
	public static readonly VehicleModeManager Instance = new VehicleModeManager();
	
	public override CandideDesktop CandideDesktop { get; set; } = new CandideDesktop();
	
	// Configured before entering, determines what type of vehicle we are using, along with the guid of the vehicle
	// Accessed by VehicleDesktop when it needs to draw appropriate UI for the vehicle
	public Guid? EntityId;
	public VehicleMode VehicleMode;
	
	/// <summary>
	/// Set on entering and cleared at the end of Update, so an Interact press on the entry frame
	/// does not count as a request to leave.
	/// </summary>
	private bool _justEntered;
	/// <summary>
	/// Set once a leave message is sent; it blocks repeat messages and makes the movement callback
	/// do nothing.
	/// </summary>
	private bool _sentExit;

	/// <summary>
	/// An RTS aim update is sent only when at least 0.2 seconds have built up and the aim vector
	/// has moved at least UpdateMinDist from the last one sent.
	/// </summary>
	private const float UpdateTickrate = 0.2f;
	private const float UpdateMinDist = 1f;
	private float UpdateNetworkTimer;
	/// <summary>
	/// Null means nothing has been sent since entering, so the first due update always goes out.
	/// </summary>
	private Vector2? LastUpdatePos;
	
	private static readonly SpriteSheet CrossHairSpriteSheet = Content.SpriteSheet("media/interface/crosshair");

	public override void OnEntering()
	{
		Globals.Game.Healthbar.Hide();

		CandideExtendedInteractionsHandler.ResetDraggedContent();
		
		// Only RTS mode uses the RTS controller; every other mode gives the vehicle controller
		// this class's movement callback.
		if (VehicleMode == VehicleMode.RtsSelfPosition)
		{
			RtsPlayerInputController.Activate();
			RtsPlayerInputController.Instance.CheckForControllerUiDisabled = false;
		}
		else
			VehiclePlayerInputController.Activate(Instance.VehicleMode, OnUpdateMovement);
		
		CandideUiSystem.SetDesktop(CandideDesktop);

		_justEntered = true;
		_sentExit = false;

		var player = Globals.Game.Player;
		// Zeroing motion keeps the player from carrying velocity from before entering into the
		// vehicle.
		player.Velocity = Vector3.Zero;
		player.Acceleration = Vector3.Zero;
		LastUpdatePos = null;
		UpdateNetworkTimer = 0;
	}
    
	void OnUpdateMovement(Vector2 movementDelta, float dt)
	{
		if (_sentExit)
			return;

		if (EntityId == null)
			return;

		if (GameState.Entities.TryGetValue(EntityId.Value, out var entity) == false)
		{
			// A missing vehicle forces an exit, so the mode switches at once instead of waiting
			// for another leave path.
			SendExit(true);
			return;
		}
		
		switch(VehicleMode)
		{
			case VehicleMode.SteerForward:
				// The Y input goes first and X second to VehicleManager.UpdateMovement.
				VehicleManager.UpdateMovement(movementDelta.Y, movementDelta.X, Globals.Game.Player, entity, VehicleMode.SteerForward);
				Globals.Game.Camera.SetCenter(entity.Position2.X, entity.Position2.Y);
				break;
			case VehicleMode.SteerSide:
				VehicleManager.UpdateMovement(movementDelta.Y, movementDelta.X, Globals.Game.Player, entity, VehicleMode.SteerSide);
				Globals.Game.Camera.SetCenter(entity.Position2.X, entity.Position2.Y);
				break;
			// These modes have no steering; RTS aiming is handled in Update.
			case VehicleMode.NoMovement:
			case VehicleMode.RtsSelfPosition:
				return;
			default:
				throw new ArgumentOutOfRangeException();
		}
	}
	
	public void Exit()
	{
		// Already left, leave where you are
		if (Globals.Game.ModeManager != this)
			return;
		CandideUiSystem.SetDesktop(null); 
		Globals.Game.SetModeManager(StandardModeManager.Instance);
		// Cleared so a later entry can send its own leave message.
		_sentExit = false;
	}

	public override void OnPlayerDamaged(DamageResult damageResult)
	{
		// Only physical damage forces the player out of the vehicle.
		if (damageResult.DamageInfo.DamageSourceType != DamageSourceType.Physical)
			return;
		
		SendExit();
	}

	public void SendExit(bool forceExit = false)
	{
		// Server-side stuff
		if (EntityId != null)
		{
			// Later calls, such as cancel held across frames, return here without sending again.
			if (_sentExit)
				return;
			
			VehicleService.Send_LeaveVehicle(new LeaveVehicleMessage()
			{
				VehicleEntityId = EntityId.Value,
				LeavingEntityId = Globals.Game.Player.Id
			});

			// Exit from unit state
			if (VehicleMode == VehicleMode.SteerForward || VehicleMode == VehicleMode.SteerSide)
				Globals.Game.PlayerController.TryLeaveSittingState();

			// Without forceExit, Exit is not called here, so this mode stays active after the
			// message is sent.
			_sentExit = true;

			// Just exit now anyway
			if (forceExit)
				Exit();
		}
		// Singleplayer stuff
		else
			Exit();
	}

	public override void Update(GameTime gameTime)
	{
		// Player has been removed for whatever reason, leave vehicle
		if (Globals.Game.Player.Removed || GameState.PlayerCharacters[GameState.LocalPlayerId].Dead)
		{
			SendExit();
			return;
		}
		
		// Interact is ignored on the entry frame; cancel always leaves.
		if (Keybinds.CancelAction.Pressed() || (!_justEntered && Keybinds.Interact.Pressed()))
		{
			SendExit();
			return;
		}

		if (Keybinds.Attack.Pressed())
		{
			if (EntityId == null)
				return;
			
			if (GameState.Entities.TryGetValue(EntityId.Value, out var vehicleEntity))
			{
				if (vehicleEntity.Controller is CatapultController catapultController)
				{
					// A shoot message carries the vehicle direction and the catapult's aim range,
					// plus snapshot data only when the vehicle carries an entity.
					if (catapultController.State == 0)
					{
						VehicleService.Send_VehicleUseAction(new UseVehicleActionMessage()
						{
							Action = 1,
							VehicleEntityId = EntityId.Value,
							DriverEntityId = Globals.Game.Player.Id,
							Mode = VehicleMode.RtsSelfPosition,
							Args = new CatapultShootActionArgs()
							{
								ShootDirection = vehicleEntity.Direction,
								ShootDistance = catapultController.AimRange,
								SpellArgs = vehicleEntity.CarriedEntity == null ?  null : EntityManager.CreateCatapultSnapshotData(
									Globals.Game.Player,
									vehicleEntity.CarriedEntity)
							}
						});
					}
				}
			}
		}

		if (VehicleMode == VehicleMode.RtsSelfPosition)
		{
			if (EntityId == null)
				return;

			if (GameState.Entities.TryGetValue(EntityId.Value, out var vehicleEntity) == false)
				return;
			
			if (vehicleEntity.Controller is not CatapultController controller)
				return;

			// Fire at cursor
			if (RtsPlayerInputController.Instance.PlacingPosition == default)
				return;

			// Aim is the cursor minus the vehicle's screen position; a cursor at (300,200) and a
			// vehicle at (250,180) give (50,20).
			var dirToTarget = RtsPlayerInputController.Instance.PlacingPosition - vehicleEntity.Position.ToScreenSpace();
			controller.DriverRelativeAimPos = dirToTarget;
		
			// The timer is reset only when an update is sent: with last sent (50,20) and now
			// (50.5,20) the distance is 0.5, so nothing is sent and the check runs again next
			// frame.
			UpdateNetworkTimer += (float)gameTime.ElapsedGameTime.TotalSeconds;
			if (UpdateNetworkTimer >= UpdateTickrate)
			{
				if (LastUpdatePos == null || Vector2.Distance(LastUpdatePos.Value, dirToTarget) >= UpdateMinDist)
				{
					UpdateNetworkTimer = 0;
					LastUpdatePos = dirToTarget;
				
					VehicleManager.UpdateMovement(dirToTarget.X, dirToTarget.Y, Globals.Game.Player, vehicleEntity, VehicleMode.RtsSelfPosition);
				}
			}
		}
	   

		// The early returns above leave this flag set for that frame.
		_justEntered = false;
	}

	public override void OnLeaving()
	{
		Globals.Game.Healthbar.Show();
		RtsPlayerInputController.Instance.CheckForControllerUiDisabled = false;
		EntityId = null;
	}

	public override void DrawInWorldUi(SpriteBatch batch)
	{
		// Only RTS mode draws in-world UI; other listed modes draw nothing, and unknown values
		// throw.
		switch (VehicleMode)
		{
			case VehicleMode.NoMovement:
				break;
			case VehicleMode.RtsSelfPosition:
			{
				if (EntityId == null)
					return;
				if (GameState.Entities.TryGetValue(EntityId.Value, out var entity) == false)
					return;
				if (entity.Controller is not CatapultController catapultController)
					return;
				
				var mousePos = RtsPlayerInputController.Instance.PlacingPosition;
				
				CrossHairSpriteSheet.DrawCentered(batch, mousePos, 0);

				var dest = catapultController.GetAimWorldPos();

				var entityRenderPos = entity.Position.ToScreenSpace();

				// Calculate direction to have line start away from entity
				var dir = (dest - entityRenderPos);
				dir.Normalize();
				// The line starts 26 units toward the aim point: an entity at (100,100) aiming at
				// (200,100) gives a direction of (1,0) and a start of (126,100).
				var start = entityRenderPos + (dir * 26);
				
				// Draw line
				PrimitiveRenderer.DrawLine(batch, start, catapultController.GetAimWorldPos(), new Color(Color.White, .5f), CandideUiSystem.Scale);
				break;
			}
			case VehicleMode.SteerForward:
				break;
			case VehicleMode.SteerSide:
				break;
			default:
				throw new ArgumentOutOfRangeException();
		}

	}
	/// <summary>
	/// The id and mode are set before the mode switch so they are in place when the mode is
	/// entered.
	/// </summary>
	public static void EnterVehicleAndSetModeManager(VehicleMode mode, Guid entityId)
	{
		Instance.EntityId = entityId;
		Instance.VehicleMode = mode;
		Globals.Game.SetModeManager(Instance);
		VehicleService.Send_EnterVehicle(new EnterVehicleMessage()
		{
			EnterringEntityId = Globals.Game.Player.Id,
			VehicleEntityId = entityId
		});
	}
}
