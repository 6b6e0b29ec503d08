using Microsoft.Xna.Framework;
using Shared.Text;

namespace ObteRa.Models.Boss;

/// <summary>
/// A boss fight in progress. CurrentBossLocation is a field so the client can update its X and Y
/// from each boss update.
/// </summary>
public class BossFightModel
{
    public Guid BossFightId;
    public string BossId;
    public Guid BossEntityId;
    public Guid? BossFightLocationId;
    public Guid WorldId;
    public float CurrentHealth;
    public float MaxHealth;
    public Vector2 CurrentBossLocation;
    public bool WorldLocked;
    public int? ForceBossMusicParameter;
    public StringId? BossDespawnMessage;
}
