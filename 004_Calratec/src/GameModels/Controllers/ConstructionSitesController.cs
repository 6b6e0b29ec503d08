/*
 * Keeps GameState.ConstructionSites and their rendered objects in step with the server. A full
 * sync disposes every existing site before clearing the table, then builds, renders and stores a
 * site for each one in the response. Removing a site plays the placement effect on it and then
 * disposes it. Creating a site first removes every existing site whose tile bounds overlap it.
 */
using Calratec.GameModels.Managers;
using Calratec.GameModels.Models.Constructions;
using Calratec.GameModels.Systems;
using ObteRa.ServerServices;
using Microsoft.Xna.Framework;
using Shared.Data;
using Shared.Entity;
using Shared.Text;
using System;

namespace Calratec.GameModels.Controllers
{
    public static class ConstructionSitesController
    {
        public static void SyncFullGameState(GetFullGameStateResponse model)
        {
            foreach (var (id, site) in GameState.ConstructionSites)
                site.Dispose();
            GameState.ConstructionSites.Clear();

            foreach (var constructionSiteModel in model.ConstructionSites.Values)
            {
                var site = new ConstructionSite(
                    constructionSiteModel.TileBounds.Location,
                    constructionSiteModel.TileBounds.Width,
                    constructionSiteModel.TileBounds.Height,
                    ConstructionDataBase.GetConstructionOrMissing(constructionSiteModel.ConstructionId),
                    constructionSiteModel.Id,
                    constructionSiteModel.TownId
                );
                site.Render();
                GameState.ConstructionSites.Add(constructionSiteModel.Id, site);
            }
        }

        public static void RemoveConstructionSite(Guid id)
        {
            if (!GameState.TryGetConstructionSite(id, out var constructionSite))
                return;
            // Ids that are not known have already returned above. The placement effect plays on
            // removal as well as on creation.
            if(GameState.ConstructionSites.Remove(id, out var removedConstructionSite))
            {
                ConstructionSitesSystem.ConstructionPlacedVfx(removedConstructionSite);
                removedConstructionSite.Dispose();
            }
        }

        public static void CreateConstructionSite(ConstructionSite newSite)
        {
            // Example: a new 2x2 site at (5,5) covers tiles 5 to 6, so an existing site starting
            // at (6,6) intersects it and is removed first.
            foreach (var (existingId, site) in GameState.ConstructionSites)
            {
                if (!site.TileBounds.Intersects(newSite.TileBounds))
                    continue;
                RemoveConstructionSite(existingId);
            }

            // Dictionary.Add throws if this id is still present, which happens when the old site
            // with that id did not overlap the new bounds.
            GameState.ConstructionSites.Add(newSite.Id, newSite);
            newSite.Render();
            ConstructionSitesSystem.ConstructionPlacedVfx(newSite);
        }
    }
}
