using Shared.Models.Auras;
using Shared.Models.Citizens;
using Shared.Models.Skill;
using Shared.Models.Stats;
using Shared.Text;

namespace ObteRa.Models.Citizen;

/// <summary>
/// A citizen of a town: who it is and how it looks, its home and slot there, where its entity
/// stands, its needs, stats and auras, the jobs it has learned and the one it does.
/// </summary>
public class CitizenModel
{
    public Guid Id;
    public string CitizenBaseId;
    public Guid BaseEntityGuid;
    public StringId Name;
    public string CharacterPersonality;
    public string CharacterBackground;
    public CitizenAppearance Appearance = new();

    public CitizenStatus Status;
    public Guid? HomeBuildingId;
    public Guid? CitizenSlotId;

    public Guid EntityId;
    public Vector3 SpawnPosition;
    public Guid SpawnWorldId;
    public Guid CurrentWorldId;

    public float CurrentHunger;
    public float TimeSinceLastMeal;
    public float Loyalty;
    public int LoyaltyLevel;
    public CitizenStats CitizenStats = new() { Stats = new() };
    public List<CitizenAuraModel> Auras = [];

    public string? CurrentJob;
    public Dictionary<string, JobProgress> JobExperience = new();

    public PersonalQuestStatus PersonalQuestStatus;
    public CitizenRequestState ActiveRequestState;
    public CitizenReportState? LastReport;

    public bool IsDead => Status == CitizenStatus.Dead;

    /// <summary>
    /// The level in the job the citizen does; its JobExperience must hold that job.
    /// </summary>
    public int GetCurrentJobLevel() => JobExperience[CurrentJob!].Level;

    /// <summary>
    /// Job levels follow the skills' curve: 100 * 1.1^level, rounded.
    /// </summary>
    public float ExperienceRequiredToLevelUpForCurrentJob(int level) => (float)Math.Round(100 * MathF.Pow(CharacterSkill.LevelExperienceExponential, level));

    public CitizenModel(CitizenArgs args)
    {
        Id = args.Id;
        CitizenBaseId = args.CitizenBaseId;
        BaseEntityGuid = args.BaseEntityGuid;
        HomeBuildingId = args.HomeBuildingId;
        Name = args.Name;
        CurrentHunger = args.CurrentHunger;
        TimeSinceLastMeal = args.TimeSinceLastMeal;
        CharacterPersonality = args.CitizenPersonality;
        CharacterBackground = args.CitizenBackground;
    }
}

/// <summary>
/// A citizen's level in one job, and the experience it gathered toward the next. A job is
/// begun at level 1, as the job window shows a citizen with none.
/// </summary>
public class JobProgress
{
    public int Level = 1;
    public float Experience;
}

/// <summary>
/// A citizen as its town's last report found it: the next report tells what changed since.
/// </summary>
public class CitizenReportState
{
    public float Hunger, Loyalty;
    public Dictionary<string, int> JobLevels = new();
    public List<string> InjuryIds = new();
}
