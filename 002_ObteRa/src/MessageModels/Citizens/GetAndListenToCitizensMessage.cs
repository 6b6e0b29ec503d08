/*
 * Request and response shapes for fetching a set of citizens by id, plus a per-citizen snapshot
 * that converts to and from CitizenModel. The request lists ids, and the response holds a list of
 * GetCitizenResponse entries. FromCitizenModel flattens a model into a snapshot. ToCitizenModel
 * rebuilds a model by splitting the fields between a CitizenArgs constructor argument and an
 * object initializer that runs after the constructor.
 */
using Microsoft.Xna.Framework;
using System;
using System.Collections.Generic;
using ObteRa.Entities;
using ObteRa.Models.Citizen;
using Shared.Models.Stats;
using ObteRa.Models.Worlds;
using Shared.Models.Auras;
using Shared.Models.Citizens;
using Shared.Text;

namespace ObteRa.MessageModels.Citizens;

public class GetAndListenToCitizensRequest
{
    public required Guid[] Citizens;
}

public class GetAndListenToCitizensResponse
{
    public required List<GetCitizenResponse> CitizenResponses;
}

/// <summary>
/// Flat copy of a citizen's state. Any object initializer that creates it must set every required
/// field, and FromCitizenModel does so.
/// </summary>
public class GetCitizenResponse
{
    /// <summary>
    /// FromCitizenModel fills this from model.CitizenStats.Stats, but ToCitizenModel never reads it
    /// back.
    /// </summary>
    public required Dictionary<string, Stat> Stats;
    public Guid Id;
    public CitizenStatus Status;
    public CitizenAppearance Appearance;
    public required string CitizenBaseId;
    public Guid? HomeBuildingId;
    public Guid? CitizenSlotId;
    public required List<CitizenAuraModel> Auras;

    public Guid BaseEntityGuid;
    public StringId Name;
    public string CurrentJob;
    public required Dictionary<string, JobProgress> JobExperience;
    public float CurrentHunger;
    public Vector3 SpawnPosition;
    public Guid SpawnWorldId;
    public Guid CurrentWorldId;
    public float TimeSinceLastMeal;
    public Guid EntityId;
    public required string CharacterPersonality;
    public required string CharacterBackground;
    public required float Loyalty;
    public required int LoyaltyLevel;
    public required PersonalQuestStatus PersonalQuestStatus;
    public required CitizenRequestState ActiveRequestState;

    /// <summary>
    /// Builds the model in two stages. Name, ids, hunger, home, meal timer, personality and
    /// background go through CitizenArgs to the constructor, and the initializer below assigns the
    /// rest. Moving a field from one stage to the other changes whether the constructor receives
    /// it.
    /// </summary>
    public CitizenModel ToCitizenModel()
    {
        return new CitizenModel(new CitizenArgs
        {
            Name = Name,
            CitizenBaseId = CitizenBaseId,
            Id = Id,
            CurrentHunger = CurrentHunger,
            HomeBuildingId = HomeBuildingId,
            BaseEntityGuid = BaseEntityGuid,
            TimeSinceLastMeal = TimeSinceLastMeal,
            CitizenPersonality = CharacterPersonality,
            CitizenBackground = CharacterBackground
        })
        {
            // These assignments run after the constructor returns, so they replace any values the
            // constructor set for the same members.
            Status = Status,
            CitizenSlotId = CitizenSlotId,
            Auras = Auras,
            SpawnPosition = SpawnPosition,
            SpawnWorldId = SpawnWorldId,
            CurrentWorldId = CurrentWorldId,
            EntityId = EntityId,
            JobExperience = JobExperience,
            CurrentJob = CurrentJob,
            Loyalty = Loyalty,
            LoyaltyLevel = LoyaltyLevel,
            Appearance = Appearance,

            PersonalQuestStatus = PersonalQuestStatus,
            ActiveRequestState = ActiveRequestState
        };
    }

    /// <summary>
    /// Reverse mapping. The model's CharacterPersonality and CharacterBackground land in the
    /// same-named fields here, and ToCitizenModel passes them back as the CitizenPersonality and
    /// CitizenBackground args. This method assigns lists and dictionaries as they are and does not
    /// copy them.
    /// </summary>
    public static GetCitizenResponse FromCitizenModel(CitizenModel model)
    {
        return new GetCitizenResponse
        {
            Id = model.Id,
            Auras = model.Auras,
            BaseEntityGuid = model.BaseEntityGuid,
            CitizenBaseId = model.CitizenBaseId,
            CitizenSlotId = model.CitizenSlotId,
            CurrentHunger = model.CurrentHunger,
            TimeSinceLastMeal = model.TimeSinceLastMeal,
            CurrentWorldId = model.CurrentWorldId,
            EntityId = model.EntityId,
            HomeBuildingId = model.HomeBuildingId,
            Status = model.Status,
            Name = model.Name,
            SpawnPosition = model.SpawnPosition,
            SpawnWorldId = model.SpawnWorldId,
            Stats = model.CitizenStats.Stats,
            CurrentJob = model.CurrentJob,
            JobExperience = model.JobExperience,
            CharacterBackground = model.CharacterBackground,
            CharacterPersonality = model.CharacterPersonality,
            LoyaltyLevel = model.LoyaltyLevel,
            Loyalty = model.Loyalty,
            Appearance = model.Appearance,
            PersonalQuestStatus = model.PersonalQuestStatus,
            ActiveRequestState = model.ActiveRequestState
        };
    }
}
