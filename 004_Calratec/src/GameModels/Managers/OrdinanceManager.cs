/*
 * Keeps the client's unlocked ordinances and the one current ordinance in GameState in step with
 * the server, and posts local chat messages when an ordinance is applied or dropped.
 * SynchUnlockedOrdinances compares the server's unlocked ids with the local set, raises
 * AvailableOrdinancesChanged with the differences and clears the current ordinance if it is no
 * longer unlocked. SynchApplyOrdinance and RemoveCurrentOrdinance switch the current ordinance,
 * and a skipRp flag suppresses their chat text. SyncFullGameState rebuilds both values from a full
 * state response. TryApplyOrdinance only validates locally and sends a request; the actual change
 * arrives through the Synch methods.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Calratec.Multiplayer;
using Calratec.Multiplayer.Chat;
using DorleZa.Shared.Helpers;
using ObteRa.MessageModels.Gods;
using ObteRa.ServerServices;
using Calratec.GameModels.Services;
using Shared.Data;
using Shared.Models.Gods;

namespace Calratec.GameModels.Managers
{
    public class AvailableOrdinancesChangedArgs
    {
        public readonly List<string> NewOrdinances = new();
        public readonly List<string> RemovedOrdinances = new();
    }

    public static class OrdinanceManager
    {
        public delegate void GameStateAvailableOrdinancesChanged(AvailableOrdinancesChangedArgs args);

        public static event GameStateAvailableOrdinancesChanged AvailableOrdinancesChanged;


        /// <summary>
        /// Gives false for a null ordinance, for the ordinance already in effect, or for one that
        /// is not unlocked; only the last case logs a warning.
        /// </summary>
        public static bool CanApplyOrdinance(WorldOrdinance ordinance)
        {
            if (ordinance == null) return false; //Undefined should just be ignored.
            if (GameState.CurrentOrdinance == ordinance.Id) return false; //Should already have been checked in the UI.
            if (!GameState.UnlockedOrdinances.Contains(ordinance.Id))
            {
                WarningHelper.Warning("The ordinance with ID "+ordinance.Id+" is not unlocked");
                return false; //Should already have been checked in the UI.
            }
            return true;
        }

        public static bool TryApplyOrdinance(WorldOrdinance ordinance)
        {
            //Sanity checks
            CanApplyOrdinance(ordinance);
            if (GameState.CurrentOrdinance == ordinance.Id)
            {
                WarningHelper.Warning("Current ordinance is already set to " + ordinance.Id);
                return false; //Should already have been checked in the UI.
            }
            if (!GameState.UnlockedOrdinances.Contains(ordinance.Id))
            {
                WarningHelper.Warning("The ordinance with ID " + ordinance.Id + " is not unlocked");
                return false; //Should already have been checked in the UI.
            }

            // Success only means the request was sent; GameState.CurrentOrdinance changes later,
            // when the server's answer reaches SynchApplyOrdinance.
            OrdinancesService.Send_RequestApplyOrdinance(new RequestApplyOrdinanceMessage()
            {
                OrdinanceId = ordinance.Id
            });
            return true;
        }

        public static void SynchApplyOrdinance(string id, bool skipRp = false)
        {
            // Applying the ordinance that is already current does nothing, including no chat
            // message.
            if (GameState.CurrentOrdinance == id) return;
            var ordinance = WorldOrdinancesDataBase.GetWorldOrdinanceOrMissing(id);

            if (GameState.CurrentOrdinance != null)
            {
                // An ordinance being replaced is removed with skipRp false, so its god's departure
                // message is posted even when skipRp is true for the new one.
                RemoveCurrentOrdinance(false);
            }
            // The stored id is the one returned by the database lookup, not the raw id argument.
            GameState.CurrentOrdinance = ordinance.Id;

            if (skipRp)
            {
                return;
            }
            ChatLogManager.SendLocalChatMessage($"The {ordinance.Name} has been applied to the world.");
            GodsDataBase.GetGodOrNull(ordinance.GodId);
        }
        /// <summary>
        /// Example: unlocked {X, Y} and ids [Y, Z] give NewOrdinances [Z] and RemovedOrdinances
        /// [X]; if X was current it is cleared without a chat message.
        /// </summary>
        public static void SynchUnlockedOrdinances(string[] ids)
        {
            var args = new AvailableOrdinancesChangedArgs();
            foreach (var ordinance in ids)
            {
                if (!GameState.UnlockedOrdinances.Contains(ordinance))
                {
                    args.NewOrdinances.Add(ordinance);
                    GameState.UnlockedOrdinances.Add(ordinance);
                }
            }
            foreach (var ordinance in GameState.UnlockedOrdinances)
            {
                if (!ids.Contains(ordinance))
                {
                    args.RemovedOrdinances.Add(ordinance);
                }
            }

            // Removal is deferred until after the loop over UnlockedOrdinances, since changing a
            // collection while enumerating it throws.
            foreach (var ordinance in args.RemovedOrdinances)
            {
                GameState.UnlockedOrdinances.Remove(ordinance);
            }

            if (GameState.CurrentOrdinance != null && !GameState.UnlockedOrdinances.Contains(GameState.CurrentOrdinance))
            {
                RemoveCurrentOrdinance(true);
            }
            AvailableOrdinancesChanged?.Invoke(args);
        }
        /// <summary>
        /// The god's message is sent only when skipRp is false and both the ordinance and its god
        /// are found; the current ordinance is cleared in every case.
        /// </summary>
        public static void RemoveCurrentOrdinance(bool skipRp = false)
        {
            if (GameState.CurrentOrdinance != null && !skipRp)
            {
                var ordinance = WorldOrdinancesDataBase.GetWorldOrdinanceOrNull(GameState.CurrentOrdinance);
                if (ordinance != null)
                {
                    var god = GodsDataBase.GetGodOrNull(ordinance.GodId);
                    if (god != null)
                    {
                        ChatLogManager.SendLocalChatMessage($"{god.Name}: I see you no longer trust my power. Very well, mortals.");
                    }
                }
            }
            GameState.CurrentOrdinance = null;
        }

        /// <summary>
        /// Unlocked ordinances are replaced before the current ordinance is applied. A null current
        /// ordinance clears the stored one silently, while any other value goes through
        /// SynchApplyOrdinance with its apply message suppressed.
        /// </summary>
        public static void SyncFullGameState(GetFullGameStateResponse model)
        {
            GameState.UnlockedOrdinances.Clear();
            foreach (var ordinance in model.UnlockedOrdinances)
            {
                GameState.UnlockedOrdinances.Add(ordinance);
            }

            if (model.CurrentOrdinance == null)
            {
                RemoveCurrentOrdinance(true);
                return;
            }
            SynchApplyOrdinance(model.CurrentOrdinance,true);
        }
    }
}
