/*
 * Holds the shared numeric codes and arena bounds for the robot boss fight. Arena edges are tile
 * indices multiplied by SharedGlobals.TileSize, and the width and height are derived from them.
 * Several code groups reuse the same small integers, so each value only makes sense within its own
 * group.
 */
using Shared;

namespace ObteRa.Entities.ControllerSets.RobotBoss
{
    public static class RobotBossFightConstants
    {
        public const int LeftSide = 0;
        public const int RightSide = 1;

        public static int ArenaLeft = 44 * SharedGlobals.TileSize;
        public static int ArenaRight = 67 * SharedGlobals.TileSize;
        public static int ArenaTop = 33 * SharedGlobals.TileSize;
        public static int ArenaBottom = 44 * SharedGlobals.TileSize;
        public static int ArenaZ = 32;

        /// <summary>
        /// Set once when the type initializes, in declaration order, so it must stay below the
        /// edges it reads; e.g. 67 - 44 gives 23 tiles wide and 44 - 33 gives 11 tiles high.
        /// </summary>
        public static int ArenaWidth = RobotBossFightConstants.ArenaRight - RobotBossFightConstants.ArenaLeft;
        public static int ArenaHeight = RobotBossFightConstants.ArenaBottom - RobotBossFightConstants.ArenaTop;
   

        public const int Idle = 0;
        public const int Hovering = 1;
        public const int Slamming = 2;
        public const int Recovering = 3;
        public const int Returning = 4;

        /// <summary>
        /// These repeat the values of Hovering and Slamming, so a state must be read with its own
        /// group.
        /// </summary>
        public const int Sweeping = 1;
        public const int MovingToPosition = 2;

        public const int Inactive = 0;
        public const int Phase1 = 1;
        public const int Phase2 = 2;
        public const int Phase3 = 3;

        /// <summary>
        /// Transition codes start at 4 so they don't clash with phases 0 to 3.
        /// </summary>
        public const int TransitionInactiveTo1 = 4;
        public const int Transition1To2 = 5;
        public const int Transition2To3 = 6;
        public const int Transition3ToDead = 7;
        public const int Dead = 8;


        public const int Charging = 10;
        public const int StartFiring = 11;
        public const int StopFiring = 12;
        public const int Firing = 13;

        public const byte AttackMessage = 0;
        public const byte StartFightMessage = 1;
        public const byte HeadSplitMessage = 2;
        public const byte BossDeathMessage = 3;


        public const byte LeftSmash = 0;
        public const byte RightSmash = 1;
        public const byte Sweep = 2;
        public const byte HeadSlam = 3;
        public const byte LaserTwist = 4;
        public const byte LaserSweep = 5;
    }
}
