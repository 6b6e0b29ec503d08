/*
 * Reports damage to the cyclops arena with its visual effect type.
 */
using Shared.Combat;

namespace ObteRa.MessageModels.RobotBoss;

public class CyclopsArenaDamagedMessage
{
    public float Damage;
    public DamageVfxType DamageVfxType;
}
