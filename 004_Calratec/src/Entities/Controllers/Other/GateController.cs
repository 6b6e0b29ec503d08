/*
 * Runs a gate that a player opens and closes and that can be worn down but never destroyed.
 * Interacting flips the state between closed (0) and open (1). A change of state plays an impact
 * sound, and the open state turns off entity collision and projectile hits. The damage hooks clamp
 * each hit so health bottoms out at 0.1. The render hook picks a sprite frame from the state and
 * the fraction of health lost.
 */
using System.Numerics;
using Calratec.Graphics;
using Calratec.Sound;
using DorleZa.Shared;
using DorleZa.Shared.Attributes;
using DorleZa.Shared.Graphics;
using DorleZa.Shared.Helpers;
using ObteRa.Helpers;
using Microsoft.Xna.Framework;
using Shared.Combat;
using Shared.Combat.Spells.Casting;
using Shared.Entity;
using Shared.Entity.Components;
using Shared.Models.Interaction;
using EntityComponents = Shared.Entity.Components.Component;


namespace Calratec.Entities.Controllers.Other;

[ControllerParameter(typeof(WallMaterial), "wall_material", WallMaterial.Wood)]
public class GateController : FurnitureController
{
    private static readonly SpriteSheet WoodDebrisSpriteSheet1 = Content.SpriteSheet("media/particles/debris/exploded_tree2", 16, 16);
    private static readonly SpriteSheet WoodDebrisSpriteSheet2 = Content.SpriteSheet("media/particles/debris/exploded_tree3", 16, 16);
    private static readonly SpriteSheet StoneDebrisSpriteSheet1 = Content.SpriteSheet("media/particles/rocks1", 16, 16);
    private static readonly SpriteSheet ConcreteDebrisSpriteSheet1 = Content.SpriteSheet("media/particles/rocks4", 16, 16);
    private static readonly SpriteSheet MarbleDebrisSpriteSheet1 = Content.SpriteSheet("media/particles/rocks3", 16, 16);
    private WallMaterial _wallMaterial;

    public override void EntityInitialize()
    {
        base.EntityInitialize();
        _wallMaterial = Parameters.GetEnum("wall_material", WallMaterial.Wood);
        Entity.SetFlag(EntityComponents.Collision);
    }

    public override void Update(GameTime gameTime)
    {
        base.Update(gameTime);
    }

    /// <summary>
    /// Frames 0–2 are the closed gate and 3–5 the open one, stepping with lost health. For example,
    /// 50 of 100 health gives (1 - 0.5) * 3 = 1.5, truncated to 1, or frame 4 when open. Health is
    /// kept at 0.1 or more, so the highest frame is 2.997 truncated to 2 (or 5).
    /// </summary>
    private void SetHealthFrame()
    {
        if (State == 0)
        {
            Entity.Frame = (int)((1f - Entity.Health / Entity.MaxHealth) * 3f);
        }
        else
        {
            Entity.Frame = (int)((1f - Entity.Health / Entity.MaxHealth) * 3f) + 3;
        }
    }

    public override Interaction? GetInteraction(EntityWrapper otherEntity)
    {
        return EntityRepairHelper.ShouldRepairClient(Entity, GameModels.GameState.FurnitureMode)
            ? new Interaction(InteractionType.Repair, Entity)
            : new Interaction(InteractionType.OpenChest, Entity);
    }

    public override void OnInteract(EntityWrapper otherEntity)
    {
        // State 1 becomes 0, and any other value becomes 1, so an unknown state always opens the
        // gate.
        OnServerSetState(State == 1 ? 0 : 1);
    }

    public override void OnServerSetState(int state)
    {
        // The sound is checked against the old State before the base call replaces it, so it plays
        // only on a real change.
        if (State != state)
        {
            SoundPlayer.Play3DEventOneShot("event:/hits/impact/impact_wood", Entity.Position, 1f, 0.5f);
        }

        base.OnServerSetState(state);
        // States other than 0 and 1 leave NoEntityCollision as it was.
        switch (State)
        {
            case 0:
                Entity.NoEntityCollision = false;
                break;
            case 1:
                Entity.NoEntityCollision = true;
                break;
        }
    }

    public override void BeforeRender()
    {
        SetHealthFrame();
        base.BeforeRender();
    }

    /// <summary>
    /// Projectiles only register a hit while the gate is closed, which is when entity collision is
    /// on.
    /// </summary>
    public override bool OnProjectileHit(int id, CastSpell spell) => Entity.NoEntityCollision == false;

    public override void OnDamaged(DamageResult damageResult)
    {
        base.OnDamaged(damageResult);
        // A gate already below 1 health takes no damage from this hit.
        if (Entity.Health < 1)
        {
            damageResult.TotalDamageTaken = 0;
            return;
        }

        // A lethal hit is reduced to leave 0.1 health. For example, health 5 and damage 8 becomes
        // damage 4.9.
        if (Entity.Health - damageResult.TotalDamageTaken <= 0)
        {
            damageResult.TotalDamageTaken = Entity.Health - 0.1f;
        }
    }

    public override bool OnOutOfHealth(DamageResult damageResult)
    {
        // Returning false together with resetting health to 0.1 keeps the gate alive even if
        // health did reach zero.
        Entity.Health = 0.1f;
        return false;
    }
}
