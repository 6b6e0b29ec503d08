/*
 * Makes furniture solid, occluding and breakable in furniture mode. EntityInitialize marks a piece
 * untargetable when its world belongs to a building whose data is not player-decoratable;
 * otherwise it notes whether an owner placed the piece. GetInteraction offers a damage interaction
 * to the local player in furniture mode. OnDamaged filters and rescales incoming damage by
 * targetability, placement, mode and source.
 */
using Calratec.Database;
using Calratec.GameModels;
using Calratec.Graphics;
using Calratec.Multiplayer;
using Shared.Combat;
using Shared.Data;
using Shared.Entity;
using Shared.Entity.Base;
using Shared.Entity.Components;
using Shared.Models.Buildings;
using Shared.Models.Interaction;
using DorleZa.Shared.Graphics;
using Microsoft.Xna.Framework;
using DorleZa.Shared.Helpers;

namespace Calratec.Entities.Controllers.Other;

public class FurnitureController : AbstractController
{
    public float Trauma;
    protected bool Untargetable;
    protected bool PlacedByPlayer;

    public readonly float MaxShakeTranslation = 16;
    public readonly float TraumaDecayRate = .5f;

    public float DamageShakeTimer;

    public override void EntityInitialize()
    {
        // A missing world, building id, building or building data leaves the piece targetable.
        if (GameState.Worlds.TryGetValue(Entity.System.WorldId, out var worldModel))
        {
            if (worldModel.BuildingId is { } buildingId)
            {
                if (GameState.Buildings.TryGetValue(buildingId, out var building))
                {
                    if (BuildingDataBase.GetBuildingOrNull(building.Model.BuildingDataId) is {} buildingData)
                    {
                        if (!buildingData.IsPlayerDecoratable)
                        {
                            Untargetable = true;
                        }
                    }
                }
            }
        }
        
        if (!Untargetable)
        {
            // A non-empty owner id marks the piece as placed by a player.
            PlacedByPlayer = !string.IsNullOrEmpty(Parameters.GetString("owner_character_id", null));
            Entity.MaskRef.SetFlag(Component.SolidStaticBody);
        }
        
        if (Untargetable)
        {
            Entity.MaskRef.RemoveFlag(Component.ClickInteract);
            Entity.MaskRef.RemoveFlag(Component.HoverInteract);
            Entity.MaskRef.RemoveFlag(Component.ShowingOutline);
        }
        // Applied whether or not the piece is targetable, together with resetting the mesh
        // transform to identity.
        Entity.MaskRef.SetFlag(Component.Occluding);
        Entity.MeshTransformMatrix = Microsoft.Xna.Framework.Matrix.Identity;
    }

    public virtual void DamagedAsFurniture()
    {
        // Sets the shake timer and trauma; it is virtual, so derived controllers can change the
        // reaction.
        DamageShakeTimer = .5f;
        Trauma = 0.1f;
    }

    public override Interaction GetInteraction(EntityWrapper otherEntity)
    {
        if (!PlayerHelper.IsLocalPlayer(otherEntity))
            return null;
        
        if (!GameState.FurnitureMode)
            return null;

        // Only pieces with health below their maximum offer the interaction.
        if (Entity.Health >= Entity.MaxHealth)
            return null;

        return new Interaction(InteractionType.Damage, Entity);
    }

    public override void OnDamaged(DamageResult damageResult)
    {
        if (Untargetable)
        {
            // Zeroing the damage here makes the next check return, so untargetable furniture never
            // takes a counted hit.
            damageResult.TotalDamageTaken = 0;
            damageResult.CountAsHit = false;
        }
        
        if (damageResult.TotalDamageTaken <= 0)
        {
            damageResult.CountAsHit = false;
            return;
        }
        
        // A TotalDamageOverride that is zero or negative also voids the hit.
        if (damageResult.DamageInfo.TotalDamageOverride <= 0)
        {
            damageResult.CountAsHit = false;
            return;
        }

        damageResult.DamageInfo.AssociatedSkillId = null;
        
        switch (damageResult.DamageInfo.DamageSourceType)
        {
            case DamageSourceType.Melee:
            case DamageSourceType.Ranged:
            {
                if (damageResult.SourceEntity != null)
                {
                    if (PlayerHelper.IsLocalPlayer(damageResult.SourceEntity))
                    {
                        // Outside furniture mode, a player-placed piece ignores the local player's
                        // hits. A piece not placed by a player keeps the damage unchanged.
                        if (PlacedByPlayer && !GameState.FurnitureMode)
                        {
                            damageResult.TotalDamageTaken = 0;
                            damageResult.CountAsHit = false;
                        }
                        else if (GameState.FurnitureMode)
                        {
                            DamagedAsFurniture();
                            damageResult.DamageInfo.ShowDamageText = false;
                            // Each hit is slightly above MaxHealth / RequiredFurnitureModeHits, so
                            // exactly that many hits reach full health despite rounding. With 100
                            // and 3, each hit is about 33.334 and three hits total about 100.003.
                            damageResult.TotalDamageTaken = Entity.MaxHealth / (Entity.RequiredFurnitureModeHits - 0.0001f); 
                        }
                    }
                    else if (PlayerHelper.IsOtherPlayer(damageResult.SourceEntity))
                    {
                        // Hits from another player shake the piece and hide the damage text but
                        // keep their damage; only melee and ranged hits with a source are changed
                        // here.
                        DamagedAsFurniture();
                        damageResult.DamageInfo.ShowDamageText = false;
                    }
                }

                break;
            }
        }
    }
}
