    /*
     * Handles the client side of construction sites: building at the nearest site, asking the
     * server to create a site, and removing a site under a tile. Building starts a timed action on
     * the entity's controller, and its completion callback clears ConstructionSitesSystem's
     * nearest-site reference when the site is valid. Creation and removal send messages through
     * ConstructionSitesService. Creation warns the player when the position is invalid.
     */
    using ObteRa.MessageModels.Constructions;
using Calratec.ActionInProgress;
using Calratec.CandideUI;
using Calratec.GameModels.Helpers;
using Calratec.GameModels.Models.Constructions;
using Calratec.GameModels.Services;
using Calratec.GameModels.Systems;
using Calratec.Multiplayer;
using Calratec.Sound;
using DorleZa.Shared.Helpers;
using Shared;
using Shared.ActionInProgress;
using Shared.Data;
using Shared.Entity;
using Shared.Entity.Components;
using Shared.Models;
using Shared.Models.Construction;
using Microsoft.Xna.Framework;
using System;
using Calratec.CalratecUI;

namespace Calratec.GameModels.Managers;

public static class ConstructionSitesManager
{
    public static void EntityDoConstructConstructionSite(EntityWrapper entity)
    {
        // Nothing happens without a nearest site or when the entity has no inventory component.
        if (ConstructionSitesSystem.ClosestConstructionSite is not { } site)
            return;

        if (!entity.Mask.HasFlags(Component.Inventory))
            return;

        bool isPlayer = PlayerHelper.IsLocalPlayer(entity);

        // The three hit areas are at 0.8, 1.4 and 2.0, each 0.15 long. The last one becomes a
        // critical hit area when the local player has the construct_crit_area flag.
        ActionInProgressHitArea[] hitAreas = new ActionInProgressHitArea[]
        {
            new ActionInProgressHitArea(0.8f, 0.15f, ActionInProgressEventType.Action),
            new ActionInProgressHitArea(1.4f, 0.15f, ActionInProgressEventType.Action),
            new ActionInProgressHitArea(2f, 0.15f, LocalPlayerFlags.HasFlag("construct_crit_area") ? ActionInProgressEventType.CriticalAction : ActionInProgressEventType.Action)
        };

        if (isPlayer)
        {
            float lvl = GameState.LocalPlayer.Character.Character.Skills.CharacterSkills["skill:construction"].CurrentValue;
            float hitAreaMulti = LocalPlayerFlags.GetFlagValue1("construct_hit_area_progress");

            // Only the local player's lengths are scaled, by 1 + skill/2 + the flag value. Skill 2
            // with flag value 0.5 turns 0.15 into 0.375.
            hitAreas[0].Length *= 1 + lvl / 2f + hitAreaMulti;
            hitAreas[1].Length *= 1 + lvl / 2f + hitAreaMulti;
            hitAreas[2].Length *= 1 + lvl / 2f + hitAreaMulti;
        }

        entity.Controller?.DoActionInProgress(new ConstructActionInProgress(hitAreas,
            entity,
            new StandardConstructActionInProgressController(site, FinishConstruction, isPlayer),
            ConstructionSitesSystem.ClosestConstructionSite,
            2.4f
            ));
    }

    private static void FinishConstruction(ConstructionSite? site)
    {
        if (site is null)
            return;

        // The nearest site is cleared only when the site is still buildable. Otherwise it stays
        // selected.
        if (site.CanBuild != ConstructionHelper.ConstructionValidEnum.Valid)
            return;

        ConstructionSitesSystem.ClosestConstructionSite = null;
    }

    public static bool CreateConstructionSite(ConstructionModel construction, Point tilePosition, Guid? townId)
    {
        // Any result other than Invalid is accepted.
        if (ConstructionHelper.IsValidConstructionPosition(construction.ConstructionSpaceInfo, tilePosition) != ConstructionHelper.ConstructionValidEnum.Invalid)
        {
            ConstructionTileArea constructionTileArea = construction.ConstructionSpaceInfo.GetMainArea;

            CreateConstructionSiteMessage msg = new()
            {
                ConstructionId = construction.Id,
                NewId = Guid.NewGuid(),
                TileHeight = constructionTileArea.TileBounds.Height,
                TileWidth = constructionTileArea.TileBounds.Width,
                TilePosition = tilePosition,
                TownId = townId
            };

            ConstructionSitesService.CreateConstructionSite(msg);
        }
        else
        {
            PlayerWarningMessage.Add(Shared.Text.StringDefinitions.GetString("Gui_Warning_InvalidPosition"));
            return false;
        }

        return true;
    }

    public static bool TryRemoveConstructionSiteAtPosition(Point tilePosition)
    {
        // Only the first site whose bounds contain the tile is removed.
        foreach (var kvp in GameState.ConstructionSites)
        {
            if (kvp.Value.TileBounds.Contains(tilePosition))
            {
                ConstructionSitesService.SendRemoveConstructionSite(new RemoveConstructionSiteMessage()
                {
                    Id = kvp.Key,
                });

                // The sound is played at the site's center tile, converted to world units by
                // multiplying by the tile size.
                SoundPlayer.Play3DEventOneShot("event:/buildings/construction_remove", kvp.Value.TileBounds.Center.ToVector3Xy() * SharedGlobals.TileSize);

                return true;
            }
        }

        return false;
    }
}
