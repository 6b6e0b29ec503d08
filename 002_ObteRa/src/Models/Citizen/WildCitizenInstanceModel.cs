using Shared.Models.Citizens;
using Shared.Models.Stats;
using Shared.Text;

namespace ObteRa.Models.Citizen;

/// <summary>
/// A citizen met in the wild, not yet of any town: the entity that walks around as it, and what it
/// would bring to a town.
/// </summary>
public class WildCitizenInstanceModel
{
    public Guid CitizenId;
    public Guid EntityId;
    public StringId Name;
    public CitizenAppearance Appearance = new();
    public string CharacterBackground = "";
    public string CharacterPersonality = "";
    public int LoyaltyLevel;
    public List<string> CitizenAuras = [];
    public Dictionary<string, JobProgress> JobExperience = new();
    public CitizenStats CitizenStats = new() { Stats = new() };
}
