/*
 * Applies the server's decoration messages to the client and sends decoration removal requests. A
 * spawn message registers the decoration, spawns its server entity, removes the site it came from
 * and plays effects. An upgrade message removes the old decoration silently, reuses the spawn
 * path, and then reports the upgrade with the old and new ids.
 */
using ObteRa.MessageModels.Decorations;
using Calratec.GameModels.Controllers;
using Calratec.GameModels.Models.Constructions;
using Calratec.GameModels.Services;
using Calratec.Sound;
using DorleZa.Shared.Helpers;
using Shared;
using Shared.Data;
using ImGuiNET;
using System;
using Calratec.GameModels.Systems;

namespace Calratec.GameModels.Managers;

public static class DecorationsManager
{
	public static void CreateImGui()
	{
		foreach(var (id, decoration) in GameState.Decorations)
		{
			if(ImGui.TreeNode($"{id}\n{decoration.Model.ConstructionId}"))
			{
				// ImGui needs TreePop only for nodes that opened, so closed nodes skip it.
				ImGui.TreePop();
			}
		}
	}

	public static void SyncDecorationSpawned(DecorationSpawnedMessage msg)
	{
		var construction = ConstructionDataBase.GetConstructionOrNull(msg.DecorationInstance.ConstructionId);

		var rec = msg.DecorationInstance.TileBounds;

		if (construction != null)
		{
			// The sound plays only when the construction data is known. It plays at the center of
			// the tile bounds in world units, at height 0.
			SoundPlayer.Play3DEventOneShot("event:/buildings/infrastructure_built", new Vector3(rec.X + rec.Width/2f, rec.Y + rec.Height/2f, 0) * SharedGlobals.TileSize);
		}

		DecorationsController.DecorationSpawned(msg.DecorationInstance);
		EntityController.SpawnEntity(msg.ServerEntityModel);

        if (msg.ConstructionSiteId != null)
		{
			ConstructionSitesController.RemoveConstructionSite(msg.ConstructionSiteId.Value);
		}

        ConstructionSitesSystem.ConstructionBuiltVerticalVfx(rec);
    }

    public static void SyncDecorationUpgraded(DecorationUpgradedMessage msg)
	{
		// The arguments are built before any changes, and the upgrade is reported only after the
		// new decoration has spawned.
		DecorationUpgradedArgs args = new()
		{
			ConstructionId = msg.UpgradedDecorationInstance.ConstructionId,
			DecorationDataId = msg.UpgradedDecorationInstance.DecorationId,
			NewDecorationId = msg.UpgradedDecorationInstance.Id,
			OldDecorationId = msg.OldDecorationId
		};

		DecorationsController.RemoveDecorationSilent(msg.OldDecorationId);
		// No construction site id is passed, so no site is removed during an upgrade.
		SyncDecorationSpawned(new()
		{
			ConstructionSiteId = null,
			DecorationInstance = msg.UpgradedDecorationInstance,
			ServerEntityModel = msg.ServerEntityModel
		});

		DecorationsController.UpgradeDecoration(args);
    }

	public static bool TryRemoveDecoration(Guid decorationId)
	{
		if(!GameState.TryGetDecoration(decorationId, out var decoration))
		{
			return false;
		}

		// The decoration must exist locally before removal is requested. The local entry is left
		// for the server's reply to remove.
		DecorationsService.Send_RemoveDecoration(new RemoveDecorationMessage()
		{
			DecorationId = decorationId
		});

		SoundPlayer.Play3DEventOneShot("event:/buildings/construction_remove", decoration.Model.TileBounds.Center.ToVector3Xy() * SharedGlobals.TileSize);

		return true;
	}
}
