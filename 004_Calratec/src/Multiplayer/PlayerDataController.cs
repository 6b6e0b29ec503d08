/*
 * Keeps the client's table of player characters in step with server messages. AddPlayerModel
 * creates or replaces an entry in GameState.PlayerCharacters and, for other players, fetches their
 * equipment inventory asynchronously to skin them. SyncFullGameState rebuilds the table from a
 * full snapshot through AddPlayerModel. UpdatePlayers copies per-tick movement and health into
 * both the stored models and their live entities, choosing between two smoothing paths by
 * Globals.LagSmoothMode. LocalPlayerDied marks the local entry dead and counts the death in
 * analytics.
 */
using Calratec.GameModels;
using Calratec.GameModels.Controllers;
using Calratec.GameModels.Managers;
using Calratec.GameModels.Services;
using Calratec.Graphics;
using ObteRa.MessageModels.Players;
using ObteRa.ServerServices;
using Microsoft.VisualBasic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using ImGuiNET;
using System;
using System.Collections.Generic;
using DorleZa.Shared.Helpers;
using ObteRa.Helpers;
using ObteRa.MessageModels.Inventories;
using Microsoft.Xna.Framework.Input;
using Shared;
using DorleZa;
using NLua;
using Calratec.Multiplayer.Services;
using ObteRa.MessageModels.Worlds;
using System.Collections.Concurrent;
using Calratec.Multiplayer.Models;
using Calratec.GameModels.Models.Items;
using Shared.Entity;
using Shared.Analytics;

namespace Calratec.Multiplayer
{
    public static class PlayerDataController
    {
        public static ClientPlayerCharacter AddPlayerModel(ServerPlayerMessage message)
        {
            // The local player is recognised by comparing the message's PlayerId with
            // GameState.LocalPlayerId, and this flag decides below whether equipment is fetched or
            // the local player's slot is filled.
            bool isLocalPlayer = message.PlayerId == GameState.LocalPlayerId;
            
            ClientPlayerCharacter playerModel = new ClientPlayerCharacter
            {
                Character = message.Model.Character,
                IsLocalPlayer = isLocalPlayer
            };

            // The server's PlayerId is copied onto the character so code holding only the
            // character can find its owner, and LastKnownWorldId starts at the world named in the
            // message.
            playerModel.Character.PlayerId = message.PlayerId;
            playerModel.LastKnownWorldId = message.Model.Character.WorldId;

            // Indexer assignment replaces any existing entry for the same PlayerId, so a repeated
            // message swaps in a fresh model rather than adding a duplicate.
            GameState.PlayerCharacters[message.PlayerId] = playerModel;

            if (!isLocalPlayer)
            {
                // The request completes later through the callback, so the model is stored and
                // returned before its equipment arrives; the failure callback does nothing, which
                // leaves the player unskinned if the fetch fails.
                SimpleInventoryService.GetSimpleInventory(new GetSimpleInventoryMessage()
                {
                    InventoryId = playerModel.Character.CharacterInventoryModel.EquipmentInventoryId
                }, (response) =>
                {
                    SimpleInventory equipment = SimpleInventoryController.SyncRegisterOrUpdateActiveInventory(response.Model);

                    // The skin goes to the player's own controller only if one exists by the time
                    // the response arrives; otherwise, when the fetched inventory is the local
                    // player's own equipment, the game's main player controller gets the skin
                    // instead.
                    if (playerModel.Controller != null)
                    {
                        PlayerSkinManager.ApplySkin(playerModel.Controller, playerModel.Character.Appearance, equipment);
                    }
                    else if (equipment.Model.Id == GameState.LocalPlayer.Character.Character.CharacterInventoryModel.EquipmentInventoryId)
                    {
                        PlayerSkinManager.ApplySkin(Globals.Game.PlayerController, playerModel.Character.Appearance, equipment);
                    }
                }, (b) =>
                {

                }, 3);
            }
            else
            {
                // No inventory is fetched for the local player; the model is attached to
                // GameState.LocalPlayer, which the skin check above and PlayerHelper read.
                GameState.LocalPlayer.Character = playerModel;
            }

            return playerModel;
        }

        public static void SyncFullGameState(GetFullGameStateResponse model)
        {
            // Clearing first drops players missing from the snapshot, and because the loop skips
            // the local id, after it the table holds only the other players.
            GameState.PlayerCharacters.Clear();
            foreach (var player in model.Players)
            {
                if (player.PlayerId != GameState.LocalPlayerId)
                {
                    AddPlayerModel(player);
                }
            }

            // Runs only after the table is rebuilt, handing the snapshot and the connection's
            // current character to the player-loading step.
            PlayerGameState.PlayerLoaded(model, ConnectService.State.Character);
        }

        public static void LocalPlayerDied()
        {
            // Indexes by LocalPlayerId directly, so the local player must already have an entry in
            // PlayerCharacters when this is called.
            GameState.PlayerCharacters[GameState.LocalPlayerId].Dead = true;

            PlayerGameState.Analytics.Log("player:deaths", 1, AnalyticsHandler.LogType.Incremental);
        }

        public static void UpdatePlayers(List<PlayerUpdateMessage> updateModels, TimeSpan updateTime)
        {
            // Predict is a bit flag tested with a mask, so other LagSmoothType bits may be set
            // with it. On both paths, updates whose PlayerId is not in the table are ignored.
            if ((Globals.LagSmoothMode & LagSmoothType.Predict) == LagSmoothType.Predict)
            {

                foreach (var updateModel in updateModels)
                {
                    if (GameState.PlayerCharacters.TryGetValue(updateModel.PlayerId, out var model))
                    {
                        model.Character.Direction = updateModel.Direction;
                        model.Character.Position = updateModel.Position;
                        model.Velocity = updateModel.Velocity;
                        model.Acceleration = updateModel.Acceleration;
                        model.CurrentHealth = updateModel.Health;

                        // In predict mode the local player's stored model takes every server
                        // value, but only health reaches its entity; the local entity's position
                        // and movement are left to the client.
                        if (updateModel.PlayerId == GameState.LocalPlayerId)
                        {
                            if (model.Entity != null)
                            {
                                EntityWrapper ewLocal = model.Entity;

                                ewLocal.Health = updateModel.Health;
                            }

                            continue;
                        }

                        if (model.Entity != null)
                        {
                            EntityWrapper ewOther = model.Entity;

                            ewOther.Direction = updateModel.Direction;
                            ewOther.Velocity = updateModel.Velocity;
                            ewOther.Acceleration = updateModel.Acceleration;
                            ewOther.Health = updateModel.Health;

                            // The drift is the current game time minus the update's timestamp
                            // minus the running baseline of that gap, and it is computed before
                            // the baseline moves.
                            model.DiffOfTimeDiff = Globals.GameTime.TotalGameTime - updateModel.UpdateTime - model.BaseTimeDifference; //How much the time difference has changed, higher means higher ping

                            // A hard snap is flagged when the drift exceeds 45% of the last
                            // frame's length. At about 16.7 ms per frame the limit is about 7.5
                            // ms, so a 20 ms drift sets it and the entity keeps its current
                            // position this tick.
                            var hardSnap = Math.Abs(model.DiffOfTimeDiff.Ticks) > Globals.GameTime.ElapsedGameTime.Ticks * 0.45d;
                            // The baseline moves by 10% of the drift each update, an exponential
                            // average: a 100 ms baseline and a 120 ms gap give a 20 ms drift and a
                            // new baseline of 102 ms.
                            model.BaseTimeDifference += model.DiffOfTimeDiff * 0.1f;

                            
                            // Position is written only without a hard snap and while the
                            // controller, if there is one, is not in the Fall state, so a falling
                            // entity keeps its own position.
                            if (!hardSnap && (model.Controller == null || model.Controller.State != EntityAnimationStateEnum.Fall))
                            {
                                ewOther.Position = updateModel.Position;
                            }
                            
                            
                        }
                        

                        
                    }

                }
            }
            else
            {
                foreach (var updateModel in updateModels)
                {
                    if (GameState.PlayerCharacters.TryGetValue(updateModel.PlayerId, out var model))
                    {
                        model.Character.Direction = updateModel.Direction;
                        model.Character.Position = updateModel.Position;
                        model.Velocity = updateModel.Velocity;
                        model.Acceleration = updateModel.Acceleration;
                        
                        // This path tells the local player apart by the model's IsLocalPlayer flag
                        // rather than by id, and the local model's health is not updated here.
                        if (!model.IsLocalPlayer)
                        {
                            model.CurrentHealth = updateModel.Health;

                            if (model.Entity != null)
                            {
                                EntityWrapper ewOther = model.Entity;
                                // Outside predict mode there is no hard-snap test; position is
                                // skipped only while the controller is falling.
                                if (model.Controller == null || model.Controller.State != EntityAnimationStateEnum.Fall)
                                {
                                    ewOther.Position = updateModel.Position;
                                }
                                ewOther.Direction = updateModel.Direction;
                                ewOther.Velocity = updateModel.Velocity;
                                ewOther.Acceleration = updateModel.Acceleration;
                                ewOther.Health = updateModel.Health;

                                // Drift and baseline are updated the same way as on the predict
                                // path, but here the drift is not used to hold back the position.
                                model.DiffOfTimeDiff = Globals.GameTime.TotalGameTime - updateModel.UpdateTime - model.BaseTimeDifference;
                                model.BaseTimeDifference += model.DiffOfTimeDiff * 0.1f;
                            }
                        }
                    }
                }
            }
            
        }
    }
}
