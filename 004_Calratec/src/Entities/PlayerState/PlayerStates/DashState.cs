using Calratec.GameModels;
using Calratec.GameModels.Helpers;
using Calratec.GameModels.Managers;
using Calratec.GameModels.Services;
using Calratec.Graphics.VFX;
using DorleZa.Shared.Collision;
using DorleZa.Shared.Helpers;
using Microsoft.Xna.Framework;

namespace Calratec.Entities.PlayerState.PlayerStates;

/// <summary>
/// The dodge: a dash with no weapon stance, run by the shared dash handler, with the favours and
/// capes that ride on every dash; back to NormalState when the dash ends.
/// </summary>
public class DashState : PlayerState
{
    private readonly PlayerTransition _transitionNormal;

    public DashState(PlayerController playerController, PlayerStateMachine stateMachine) : base(playerController)
    {
        _transitionNormal = new PlayerTransition(stateMachine, nameof(DashState), nameof(NormalState));
    }

    public override bool CheckCanEnter()
    {
        return PlayerDashHandler.CheckCanEnter(Entity);
    }

    public override void OnEnter()
    {
        // The handler sets the dash timing and direction that are sent and played below.
        PlayerDashHandler.OnEnter(Entity, Controller);

        if (LocalPlayerFlags.HasFlag("tome_dash_energy"))
            AuraManager.TryApplyAuraToEntity("aura:favour:tome_dash_energy", Entity);

        if (LocalPlayerFlags.HasFlag("dash_invincibility"))
        {
            // As long as the dash itself, whose length the handler just put in Timer.
            Entity.System.HealthComponent[Entity.Eid].InvincibiltyTimer = Timer;
            Entity.System.CollisionComponent[Entity.Eid].NoCollisionGroupMask
                .SetFlag(CollisionMasks.Projectile | CollisionMasks.Offensive);
        }

        PlayerDashHandler.HandleFireDash(Entity, Controller);

        var direction = Entity.Direction.DirectionTo8IntDirection();
        PlayerActionService.SendDodge(direction, PlayerDashHandler.WindDownTime, PlayerDashHandler.DashDirection);
        Controller.OnDodge(direction, PlayerDashHandler.WindDownTime, PlayerDashHandler.DashDirection);

        if (LocalPlayerFlags.HasFlag("pyzifax_cape"))
        {
            SpellManager.CastSpell("item:pyzifax:bladestorm", Entity.Position, 0, Entity, null, null, null, Entity.WorldId);
            VfxPlayer.PlaySpacAnimation("vfx_swordslash", "whirlwind", Entity, new SpacRenderingArgs
            {
                Angle = Entity.Direction.DirectionToAngle(),
                Scale = 0.875f,
                Horizontal3DPlane = true,
                TintColor = Vector4.One,
            });
        }

        if (LocalPlayerFlags.HasFlag("phoenix_cape"))
        {
            SpellManager.CastSpell("spell:phoenix_cape:fireline", Entity.Position, Entity.Direction.DirectionTo8Direction(), Entity, null, null, null, Entity.WorldId);
        }

        Globals.Game.ClientEventBusManager.SendEvent("player-dashed", string.Empty);
    }

    public override void OnLeave()
    {
        PlayerDashHandler.OnLeave(Entity, Controller);
    }

    public override void Update(GameTime gameTime)
    {
        if (PlayerDashHandler.UpdateAndCheckIfShouldTransition(Entity))
        {
            _transitionNormal.InvokeAndUpdate(gameTime);
        }
    }
}
