/*
 * Plain data carriers for robot boss events: a typed message with byte, float and optional target
 * values, and an explosion's shape and strength.
 */
using Microsoft.Xna.Framework;
using System;


namespace ObteRa.Entities.ControllerSets.RobotBoss
{
    public class RobotBossMessage
    {
        public byte Type;
        public byte ByteValue;

        public float FloatValue;

        public Guid? Target;
    }

    public class RobotBossExplosionMessage
    {
        public Vector3 Position;
        public Vector3 Size;
        public float Step;
        public float Radius;
        public float Strength;
    }
}
