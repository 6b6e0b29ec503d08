/*
 * Runs every client frame while networking is active. It recomputes the player view rectangle
 * around the camera, sends the local body's state to the server, and spawns, forgets or steers
 * other players' bodies depending on whether they share the current world and lie within a margin
 * around that view. It also draws per-player UI in two passes: screen-space pixel UI, then
 * camera-transformed in-world UI. The Controller on each player model links the two parts: Update
 * sets it when a remote body is created and clears it when the body goes, and drawing visits only
 * players that hold one.
 */
using Calratec.Database.Doodad;
using Calratec.Entities.PlayerState;
using Calratec.GameModels;
using Calratec.GameModels.Controllers;
using Calratec.GameModels.Managers;
using Calratec.GameModels.Services;
using Calratec.Multiplayer.Models;
using Calratec.Multiplayer.Network;
using Calratec.Multiplayer.Services;
using DorleZa.Shared.Helpers;
using DorleZa.Shared.Models;
using ObteRa;
using ObteRa.EventBus;
using ObteRa.MessageModels.Players;
using ObteRa.MessageModels.PlayerCharacters;
using Calratec.World;

using Microsoft.Xna.Framework.Graphics;

using Shared;
using Shared.Data;
using Shared.Entity;
using Shared.Entity.Components;
using Shared.Helpers;
using Shared.Text;


using Microsoft.Xna.Framework;

namespace Calratec.Multiplayer
{
    public static class PlayerSystem
    {
        public static void Update()
        {
            if (!NetworkManager.ClientActive) return;
            
            var size = GameState.Config.PlayerViewSize;

            var center = new RectangleF(Globals.Game.Camera.CurrentPositionCenter);
            center.HalfInflate(size.X * SharedGlobals.TileSize, size.Y * SharedGlobals.TileSize);
            GameState.PlayerViewArea = center;

            // rectangle which all offscreen entities exist in
            var bounds = center.HalfInflateReturn(128, 128);
            
            // simulate player
            var player = Globals.Game.Player;
            if (player is {Removed: false})
            {
                // A body already queued for removal is neither updated nor deleted again.
                if (!GameState.EntitiesToRemoveList.Contains(player) &&
                    GameState.PlayerCharacters.TryGetValue(GameState.LocalPlayerId, out var self))
                {
                    // A model marked dead with a live body gets its body deleted as a death.
                    if (self.Dead)
                    {
                        WarningHelper.Warning("Player was dead but the player entity was not removed. Removing it.");
                        player.Delete(new EntityRemoveInfo() {RemoveType = EntityRemoveType.Death});
                        player = null;
                    }
                    else
                    {
                        // send updates
                        PlayerService.SendPlayerUpdate(player);
                        // The model's health follows the body every frame, so body-side changes
                        // reach the model.
                        GameState.PlayerCharacters[GameState.LocalPlayerId].CurrentHealth = player.Health;
                    }
                }
            }
            else
            {
                if(GameState.PlayerCharacters.TryGetValue(GameState.LocalPlayerId, out var self))
                {
                    // The body exists but is removed while the player still lives. A null body
                    // with a living player is left alone here.
                    if (!self.Dead && player != null)
                    {
                        WarningHelper.Warning("Player entity was removed but the player was not dead. Spawning a new entity");
                        // Position is read from the removed body, and a Z below zero is raised to
                        // zero before respawning there.
                        var pos = Globals.Game.Player.Position;
                        if (pos.Z < 0)
                        {
                            pos.Z = 0;
                        }

                        PlayerManager.RespawnPlayer(self.Character.PlayerId, self.Character.WorldId, pos);
                    }
                }
            }

            // foreach player character
            foreach (var pc in GameState.PlayerCharacters.Values)
            {
                if (pc.IsLocalPlayer || pc.Dead) continue; // don't want to mess with our own player object

                var entity = pc.Entity;
                if (entity == null)
                {
                    // With no body, the controller is cleared so drawing skips this player.
                    pc.Controller = null;

                    if (pc.Character.WorldId != GameState.CurrentWorld.Id) continue;
                    var loc = pc.Character.Position.ToVector2();
                    if (!bounds.Contains(loc)) continue;

                    //Spawn entity
                    var cont = new NetworkPlayerController() {PlayerId = pc.Character.PlayerId};
                    var newEntity = PlayerManager.CreatePlayerEntity(pc, cont);
                    // When no entity can be spawned, the controller stays null and nothing is
                    // drawn for this player.
                    if (newEntity == null)
                    {
                        continue;
                    }

                    pc.Controller = cont;
                    
                    continue;
                }
                
                // A body in another world, already removed, or outside the bounds is forgotten as
                // off-screen, and its controller is cleared.
                if (pc.Character.WorldId != GameState.CurrentWorld.Id || entity.Removed || !bounds.Contains(pc.Character.Position.ToVector2()))
                {
                    EntityController.ForgetEntity(entity, new EntityRemoveInfo() {RemoveType = EntityRemoveType.OffScreen});
                    pc.Controller = null;
                    continue;
                }

                // The remote body takes its motion from the model's acceleration and velocity.
                entity.Acceleration = pc.Acceleration;
                entity.Velocity = pc.Velocity;
            }
        }

        public static void DrawInWorldUI(SpriteBatch batch, Matrix cameraMatrix)
        {
            // The first pass has no camera transform and uses point sampling for screen-space
            // pixel UI.
            batch.Begin(samplerState: SamplerState.PointWrap,
                transformMatrix: null,
                blendState: Globals.NonPreMultipliedMaxAlpha,
                depthStencilState: DepthStencilState.None);
            foreach (var client in GameState.PlayerCharacters.Values)
            {
                if (client.Dead || client.Controller is null) continue;

                client.Controller.DrawPixelUI(batch, ShowNameplates);
            }
            batch.End();

            // The second pass draws in world space through the camera matrix with linear sampling.
            batch.Begin(samplerState: SamplerState.LinearClamp,
                transformMatrix: cameraMatrix,
                blendState: Globals.NonPreMultipliedMaxAlpha,
                depthStencilState: DepthStencilState.None);
            foreach (var client in GameState.PlayerCharacters.Values)
            {
                if (client.Dead || client.Controller is null) continue;

                client.Controller.DrawInWorldUI(batch, ShowNameplates);
            }
            batch.End();
        }

        /// <summary>
        /// Passed to both draw passes for every player.
        /// </summary>
        public static bool ShowNameplates = true;
    }
}
