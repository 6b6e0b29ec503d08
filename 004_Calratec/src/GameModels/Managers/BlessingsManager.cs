using Calratec.GameModels.Controllers;
using Calratec.GameModels.Services;
using Calratec.Multiplayer.Models;
using DorleZa.Shared.Helpers;
using ObteRa.MessageModels.Gods;
using ObteRa.ServerServices;
using Shared.Aura;
using Shared.Aura.Args;
using Shared.Data;
using Shared.Entity;
using Shared.Models.Gods;

namespace Calratec.GameModels.Managers;

public class AvailableBlessingsChangedArgs
{
    public readonly List<string> NewBlessings = new();
    public readonly List<string> RemovedBlessings = new();
}

/// <summary>
/// Tracks the unlocked blessings and each player's current one, following server syncs. A
/// player's blessing shows as the aura the blessing gives that player's entity.
/// </summary>
public static class BlessingsManager
{
    public delegate void GameStateAvailableBlessingsChanged(AvailableBlessingsChangedArgs args);

    public static event GameStateAvailableBlessingsChanged AvailableBlessingsChanged;

    /// <summary>
    /// Asks the server to bless the local player; false, without asking, for a blessing that is
    /// not unlocked or that the player already has.
    /// </summary>
    public static bool TryApplyBlessing(Blessing blessing)
    {
        if (GameState.LocalPlayer.Character?.Character.CurrentBlessing == blessing.Id)
        {
            WarningHelper.Warning("Current blessing is already set to " + blessing.Id);
            return false;
        }
        if (!GameState.UnlockedBlessings.Contains(blessing.Id))
        {
            WarningHelper.Warning("The blessing with ID " + blessing.Id + " is not unlocked");
            return false;
        }

        BlessingsService.Send_RequestApplyBlessing(new RequestApplyBlessingMessage
        {
            BlessingId = blessing.Id
        });
        return true;
    }

    /// <summary>
    /// An unknown character id is ignored.
    /// </summary>
    public static void SynchApplyBlessing(Guid playerCharacterId, string blessingId)
    {
        if (!GameState.TryGetPlayerFromCharacterId(playerCharacterId, out var player))
        {
            return;
        }

        SetBlessing(player, blessingId);
    }

    public static void RemoveCurrentBlessing(ClientPlayerCharacter player)
    {
        SetBlessing(player, null);
    }

    /// <summary>
    /// The ids array is the full unlocked set; blessings not listed are dropped.
    /// </summary>
    public static void SynchUpdateUnlockedBlessings(string[] ids)
    {
        var args = new AvailableBlessingsChangedArgs();
        foreach (var blessing in ids)
        {
            if (GameState.UnlockedBlessings.Add(blessing))
            {
                args.NewBlessings.Add(blessing);
            }
        }

        foreach (var blessing in GameState.UnlockedBlessings)
        {
            if (!ids.Contains(blessing))
            {
                args.RemovedBlessings.Add(blessing);
            }
        }

        foreach (var blessing in args.RemovedBlessings)
        {
            GameState.UnlockedBlessings.Remove(blessing);
        }

        AvailableBlessingsChanged?.Invoke(args);
    }

    /// <summary>
    /// Rebuilds the unlocked set; each player's current blessing comes with its character.
    /// </summary>
    public static void SyncFullGameState(GetFullGameStateResponse model)
    {
        GameState.UnlockedBlessings.Clear();
        foreach (var blessing in model.UnlockedBlessings)
        {
            GameState.UnlockedBlessings.Add(blessing);
        }
    }

    /// <summary>
    /// The aura (id and its changed args) that the player's current blessing gives this entity,
    /// or null when the player has no blessing or it gives no aura.
    /// </summary>
    public static (string Id, AbstractAuraArgs ModifiedArgs)? GetCurrentBlessing(ClientPlayerCharacter player, EntityWrapper entity)
    {
        string? blessingId = player.Character.CurrentBlessing;
        if (blessingId == null)
        {
            return null;
        }

        return BlessingsDataBase.GetBlessingOrNull(blessingId)?.GetAura?.Invoke(entity);
    }

    private static void SetBlessing(ClientPlayerCharacter player, string? blessingId)
    {
        PlayerCharacterController.SetCurrentBlessing(player.Character, blessingId);
        if (player.Entity is { } entity)
        {
            SharedEntityAuraManager.CalculateState(entity);
        }
    }
}
