using DorleZa.Shared.Helpers;
using ObteRa.Database;
using ObteRa.Models.Citizen;
using ObteRa.ServerManagers;
using Shared.Data;
using Shared.Models.Citizens;

namespace ObteRa.Helpers;

/// <summary>
/// Makes up citizens: how they look (the same for the same id, wherever it is worked out), their
/// background, and their stats drawn around the generic citizen's.
/// </summary>
public static class RandomCitizenGenerator
{
    public const string GenericCitizenId = "citizen:generic";

    public static readonly string[] Backgrounds = SharedDataSetup.SetupCitizenBackgrounds().Select(background => background.Id).ToArray();

    /// <summary>
    /// The job a legendary citizen of each tier masters.
    /// </summary>
    private static readonly Dictionary<CitizenTier, string> LegendaryJobs = new()
    {
        [CitizenTier.LegendaryBlacksmith] = "job:blacksmith",
        [CitizenTier.LegendaryLeatherworker] = "job:leatherworker",
        [CitizenTier.LegendaryMerchant] = "job:merchant",
        [CitizenTier.LegendaryLumberjack] = "job:lumberjack",
    };

    public static CitizenAppearance GenerateRandomCitizenAppearance(Guid seed)
    {
        var random = new Random(seed.GetHashCode());
        return new CitizenAppearance
        {
            IsMale = random.Next(2) == 0,
            Hair = (byte)random.Next(8),
            HairColor = (byte)random.Next(12),
            EyeColor = (byte)random.Next(8),
            BodyColor = (byte)random.Next(5),
            Tunic = 0,
            TunicColor = (byte)random.Next(8),
            ShoeColor = (byte)random.Next(4),
        };
    }

    /// <summary>
    /// Stat points to add to a citizen's base stats: amount points, each given to one of the
    /// generic citizen's stats at random.
    /// </summary>
    public static List<(string id, float variance)> GetStatsBaseVariance(int amount)
    {
        string[] stats = CitizenDataBase.GetCitizenOrMissing(GenericCitizenId).DefaultStats.Keys.ToArray();
        var variance = new Dictionary<string, float>();
        for (int i = 0; i < amount && stats.Length > 0; i++)
        {
            string stat = stats[ServerGlobals.Random.Next(stats.Length)];
            variance[stat] = variance.GetValueOrDefault(stat) + 1;
        }

        return variance.Select(pair => (pair.Key, pair.Value)).ToList();
    }

    /// <summary>
    /// A wild citizen of the tier: better tiers roll more stat points, and a legendary one has
    /// mastered its job.
    /// </summary>
    public static WildCitizenInstanceModel GenerateRandomCitizen(CitizenTier tier, Guid wildCitizenId, Guid entityId)
    {
        CitizenAppearance appearance = GenerateRandomCitizenAppearance(wildCitizenId);
        var citizen = new WildCitizenInstanceModel
        {
            CitizenId = wildCitizenId,
            EntityId = entityId,
            Name = CitizenNameServerManager.GetRandomName(appearance.IsMale ? "male" : "female"),
            Appearance = appearance,
            CharacterBackground = Backgrounds[ServerGlobals.Random.Next(Backgrounds.Length)],
        };

        int points = tier switch
        {
            CitizenTier.Bad => 3,
            CitizenTier.Normal => 7,
            CitizenTier.Good => 11,
            _ => 15,
        };
        citizen.CitizenStats.SetBaseStats(CitizenDataBase.GetCitizenOrMissing(GenericCitizenId).DefaultStats, GetStatsBaseVariance(points));

        if (LegendaryJobs.TryGetValue(tier, out string? job))
        {
            citizen.JobExperience[job] = new JobProgress { Level = 4, Experience = ServerGlobals.Random.NextFloat(0, 100) };
        }

        return citizen;
    }
}
