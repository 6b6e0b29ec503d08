/*
 * Reports damage to the robot boss with its visual effect type.
 */
using Shared.Combat;

namespace ObteRa.MessageModels.RobotBoss;

public class RobotBossDamagedMessage
{
    public float Damage;
    public DamageVfxType DamageVfxType;
}
