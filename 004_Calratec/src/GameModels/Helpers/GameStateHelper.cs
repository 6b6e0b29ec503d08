/*
 * Queries the global game state. It lists the living player characters whose entity is still
 * present in the current world. It also collects the ids of carrier citizens across a set of towns
 * by walking town, building and citizen slot in turn.
 */
using System;
using System.Collections.Generic;
using Calratec.Multiplayer.Models;
using Calratec.UserSettings;
using Calratec.World;
using DorleZa.Shared.Helpers;
using ObteRa.Data.Citizens;
using Shared;
using Shared.Entity;

namespace Calratec.GameModels.Helpers;

public static class GameStateHelper {
  /// <summary>
  /// One list shared by every call: each call clears and refills it, so callers must copy the
  /// result to keep it past the next call.
  /// </summary>
  private static readonly List<ClientPlayerCharacter> GetPlayersList = new();
  public static List<ClientPlayerCharacter> GetPlayersInWorld() {
    GetPlayersList.Clear();
    foreach ( var (_, clientPlayerCharacter) in GameState.PlayerCharacters) {
      if( clientPlayerCharacter.Character.WorldId != GameState.CurrentWorld.Id ) { continue; }
      if ( clientPlayerCharacter.Dead ) { continue; }
      var entityWrapper = clientPlayerCharacter.Entity;
      // Skips players whose entity wrapper is null or marked removed.
      if ( entityWrapper is not { Removed: false } ) { continue; }
      
      GetPlayersList.Add( clientPlayerCharacter );
    }
    return GetPlayersList;
  }

  /// <summary>
  /// Towns and buildings missing from the game state are skipped. Empty slots and citizens with no
  /// job level are filtered out by the null-conditional check.
  /// </summary>
  public static HashSet<Guid> GetAllCarrierCitizenIdsForTowns( IEnumerable<Guid> townIds ) {
    var result = new HashSet<Guid>();
    foreach ( var townId in townIds ) {
      if( !GameState.Towns.TryGetValue( townId, out var townModel ) ) { continue; }
      foreach ( var buildingId in townModel.Model.BuildingIds ) {
        if( !GameState.Buildings.TryGetValue( buildingId, out var buildingModel ) ) { continue; }
        foreach ( var citizenSlot in buildingModel.CitizenSlots ) {
          if ( citizenSlot.Citizen?.CurrentJobLevel?.Item1 != "job:carrier" ) { continue; }
          // A duplicate id only logs a warning; the set keeps a single copy.
          if( !result.Add(citizenSlot.Citizen.Id) ) { 
            WarningHelper.Warning("Unexpected duplicated citizen ids in GetAllCarrierCitizenIdsForTowns");
          }
        }
      }
    }
    return result;
  }
}
