/*
 * Names for entity AI tasks and boss attacks. Each value is spelled exactly like its constant, so
 * nameof on the constant gives the same string. Renaming a constant does not change its value, so
 * the two can drift apart.
 */
namespace Shared.Entity.Base;

public static class ActionNames
{
    public const string AttackSingleTarget1Task = "AttackSingleTarget1Task";
    public const string AttackSingleTarget2Task = "AttackSingleTarget2Task";
    public const string StraightLineApproachTask = "StraightLineApproachTask";
    public const string ApproachTask = "ApproachTask";
    public const string EatTask = "EatTask";
    public const string EatCropTask = "EatCropTask";
    public const string StraightLineApproachCropTask = "StraightLineApproachCropTask";
    public const string HowlTask = "HowlTask";
    public const string WanderingTask = "WanderingTask";
    public const string IdleTask = "IdleTask";
    public const string FleeTask = "FleeTask";
    /// <summary>
    /// Six numbered boss attack slots, from BossAttack1 to BossAttack6.
    /// </summary>
    public const string BossAttack1 = "BossAttack1";
    public const string BossAttack2 = "BossAttack2";
    public const string BossAttack3 = "BossAttack3";
    public const string BossAttack4 = "BossAttack4";
    public const string BossAttack5 = "BossAttack5";
    public const string BossAttack6 = "BossAttack6";
}
