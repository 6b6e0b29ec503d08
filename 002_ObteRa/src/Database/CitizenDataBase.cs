/*
 * Registry of citizen base definitions keyed by id, plus a factory for new citizen models.
 * TryCreateCitizenModel looks up the base definition, generates an appearance from the new id, and
 * picks a name matching the appearance's sex and a random background. It returns a model with no
 * job, zero hunger and loyalty, and empty world placement.
 */
using System.Diagnostics.CodeAnalysis;
using DorleZa.Shared.Helpers;
using ObteRa.Data.DataModels;
using ObteRa.Helpers;
using ObteRa.Models.Citizen;
using ObteRa.ServerManagers;
using Microsoft.Xna.Framework;

namespace ObteRa.Database;

public class CitizenDataBase
{
    public static readonly Dictionary<string, CitizenData> CitizenDataMap = new();

    /// <summary>
    /// Placeholder returned by GetCitizenOrMissing for null or unknown ids; it has no default
    /// stats.
    /// </summary>
    public static readonly CitizenData MissingData = new()
    {
        Id = "error:id_not_found",
        BaseEntityGuid = Guid.Parse("16345afb-4107-4406-a4c5-a43deeacd575"),
        IconId = "sam",
        DefaultStats = new Dictionary<string, float>()
    };

    public static void AddCitizens(List<CitizenData> citizensList)
    {
        foreach (var citizenData in citizensList)
        {
            var citizenId = citizenData.Id;

            if (CitizenDataMap.ContainsKey(citizenId))
            {
                ServerWarningHelper.Warning($"Detected duplicate citizen id '{citizenId}'.");
            }

            // Later entries replace earlier ones with the same id after the warning.
            CitizenDataMap[citizenId] = citizenData;
        }
    }

    public static CitizenData GetCitizenOrMissing(string? id)
    {
        return id is not null && CitizenDataMap.TryGetValue(id, out var citizenData) ? citizenData : MissingData;
    }

    public static CitizenData? GetCitizenOrNull(string? id)
    {
        return id is not null && CitizenDataMap.TryGetValue(id, out var citizenData) ? citizenData : null;
    }

    /// <summary>
    /// Returns false with a null model when citizenId is not registered, and no appearance, name or
    /// background is generated in that case.
    /// </summary>
    public static bool TryCreateCitizenModel(
        string citizenId,
        Guid newId,
        [MaybeNullWhen(false)] out CitizenModel citizenModel)
    {
        var baseCitizenData = GetCitizenOrNull(citizenId);

        if (baseCitizenData == null)
        {
            citizenModel = null;
            return false;
        }

        // The appearance is generated before the name, because the name list is chosen from its
        // IsMale flag: "male" when true, "female" otherwise.
        var citizenAppearance = RandomCitizenGenerator.GenerateRandomCitizenAppearance(newId);

        var isMale = citizenAppearance.IsMale;

        // The background index comes from Random.Next(0, Length), whose upper bound is exclusive,
        // so any entry can be picked; Backgrounds must be non-empty.
        var args = new CitizenArgs
        {
            BaseEntityGuid = baseCitizenData.BaseEntityGuid,
            CurrentHunger = 0,
            Name = CitizenNameServerManager.GetRandomName(isMale ? "male" : "female"),
            TimeSinceLastMeal = 0,
            Id = newId,
            CitizenBaseId = baseCitizenData.Id,
            CitizenBackground = RandomCitizenGenerator.Backgrounds[ServerGlobals.Random.Next(0, RandomCitizenGenerator.Backgrounds.Length)],
            CitizenPersonality = string.Empty
        };

        // World, entity and spawn fields start at Guid.Empty and Vector3.Zero, with no slot, auras
        // or job experience, and are left for later code to assign.
        citizenModel = new CitizenModel(args)
        {
            Status = CitizenStatus.Default,
            CitizenSlotId = null,

            Auras = [],
            SpawnPosition = Vector3.Zero,
            SpawnWorldId = Guid.Empty,
            CurrentWorldId = Guid.Empty,
            EntityId = Guid.Empty,
            JobExperience = new(),
            CurrentJob = null,
            Loyalty = 0,
            LoyaltyLevel = 0,
            CharacterPersonality = RandomCitizenGenerator.Backgrounds[0],
            Appearance = citizenAppearance
        };

        return true;
    }
}
