/*
 * Plain data for a town report, in which a town summary holds a list of per-citizen summaries.
 * Members marked required must be set in the object initializer or the compiler rejects the
 * creation; the rest may stay at their defaults.
 */
using System;
using System.Collections.Generic;
using Shared.Models.Citizens;
using Shared.Text;

namespace Shared.Models.Town;

public class TownReportSummaryModel
{
    public Guid TownId;
    public List<TownReportCitizenSummaryModel> CitizenSummaries;
    public int LostItems, LostResources;
    public string RaidId;
    public OverallSummary OverallSummary;

    public int Day;
}

public class TownReportCitizenSummaryModel
{
    public required Guid CitizenId;
    public required StringId CitizenName;
    public required Guid? HomeBuildingId;
    public bool IsDead;
    public float? NewHunger;
    public Dictionary<string, int> NewJobsLevels;
    public List<string> NewAuraIds;
    public required CitizenAppearance Appearance;
    public float SurvivalLoyaltyDelta;
}
