/*
 * Snapshot of a citizen's changing state that can only be built through FromCitizenModel, because
 * the constructor is private. It copies a subset of the model's fields: identity, status, home,
 * stats, auras, job experience, name, hunger, spawn position, current world, loyalty, personal
 * quest status and active request state.
 */
using System;
using System.Collections.Generic;
using ObteRa.Entities;
using ObteRa.Models.Citizen;
using Shared.Models.Stats;
using ObteRa.Models.Worlds;
using Microsoft.Xna.Framework;
using Shared.Models.Auras;
using Shared.Text;

namespace ObteRa.MessageModels.Citizens;

public class UpdateCitizenMessage
{
    public required Guid Id;
    public required CitizenStatus Status;
    public required Guid? HomeBuildingId;
    /// <summary>
    /// Taken from model.CitizenStats.Stats, which is the same source GetCitizenResponse.Stats uses.
    /// </summary>
    public required Dictionary<string, Stat> CitizenStats;
    public required List<CitizenAuraModel> Auras;
    public required Dictionary<string, JobProgress> JobExperience;

    public required StringId Name;
    public required float CurrentHunger;
    public required Vector3 SpawnPosition;
    public required Guid CurrentWorldId;
    public required float Loyalty;
    public required int LoyaltyLevel;

    public required PersonalQuestStatus PersonalQuestStatus;
    public required CitizenRequestState ActiveRequestState;

    /// <summary>
    /// Being private, this constructor stops outside code from creating an instance directly. The
    /// initializer in FromCitizenModel must still set every required member.
    /// </summary>
    private UpdateCitizenMessage() { }

    public static UpdateCitizenMessage FromCitizenModel(CitizenModel model)
    {
        return new UpdateCitizenMessage
        {
            Id = model.Id,
            Status = model.Status,
            HomeBuildingId = model.HomeBuildingId,
            CitizenStats = model.CitizenStats.Stats,
            CurrentHunger = model.CurrentHunger,
            Name = model.Name,
            SpawnPosition = model.SpawnPosition,
            CurrentWorldId = model.CurrentWorldId,
            Auras = model.Auras,
            JobExperience = model.JobExperience,
            LoyaltyLevel = model.LoyaltyLevel,
            Loyalty = model.Loyalty,
            PersonalQuestStatus = model.PersonalQuestStatus,
            ActiveRequestState = model.ActiveRequestState,
        };
    }
}
