/*
 * Drives the owl boss entity: six named task generators each queue one task object that takes this
 * controller, the action arguments and a completion callback. While alive, each update turns the
 * boss toward its aggro target, runs the base controller update, counts FightStartTimer down and
 * moves the weather tied to the boss's id to its position. Running out of health starts the death
 * sequence once and marks the entity Immovable. From then on, updates only count Timer until the
 * entity is deleted. Removing the entity removes its weather, and controller messages are ignored.
 */
using System;
using System.Collections.Generic;
using DorleZa.Shared.Attributes;
using DorleZa.Shared.Helpers;
using ObteRa.Entities.Controllers;
using ObteRa.ServerControllers;
using ObteRa.ServerManagers;
using ObteRa.SyncStrategies;
using Microsoft.Xna.Framework;
using Shared.Combat;
using Shared.Entity;
using Shared.Entity.Base;
using Shared.Entity.Components;
using TaskStatus = Shared.Entity.Base.TaskStatus;

namespace ObteRa.Entities.ControllerSets.MinervasOwl
{
    [ControllerParameter(typeof(float), "health_scale_multiplier", 4f)]
    public class ServerMinervasOwlBossController : EntityControllerBase
    {
        /// <summary>
        /// Integer state ids. DeathAnimation is the one set and sent to clients in OnOutOfHealth.
        /// </summary>
        public static class States
        {
            public const int Normal = 0;

            public const int PeckCharge = 1;
            public const int Peck = 2;
            public const int PeckCooldown = 3;

            public const int RushCharge = 4;
            public const int Rush = 5;
            public const int RushCooldown = 6;

            public const int WingFlapCharge = 7;
            public const int WingFlap = 8;
            public const int WingFlapCooldown = 9;

            public const int Launch = 10;
            public const int InAir = 11;
            public const int SlamCooldown = 12;

            public const int ThunderCharge = 13;
            public const int ThunderTelegraph = 14;
            public const int ThunderStrike = 15;

            public const int Walking = 16;

            public const int Intro = 17;

            public const int InAirShort = 18;
            public const int ShortFlyEnd = 19;

            public const int DeathAnimation = 20;
            public const int DeathAnimationEnd = 21;
        }

        /// <summary>
        /// Decremented by Fdt on every living update with no lower bound, so it goes negative after
        /// five seconds.
        /// </summary>
        public float FightStartTimer = 5f;

        public override void EntityInitialize()
        {
            // Each initialize builds a new dictionary and queue, replacing any earlier ones. The
            // string keys are the names by which tasks are requested.
            TaskGenerators = new Dictionary<string, Func<ControllerActionArgs, Action<TaskStatus>, AbstractControllerTask>>();
            Tasks = new Queue<AbstractControllerTask>();
            TaskGenerators.Add("BossAttack1", (args, onTaskDone) =>
            {
                return QueueTask(new MinervasOwl_SlamAttackTask(this, args, onTaskDone));
            });
            TaskGenerators.Add("BossAttack2", (args, onTaskDone) =>
            {
                return QueueTask(new MinervasOwl_PeckAttackTask(this, args, onTaskDone));
            });
            TaskGenerators.Add("BossAttack3", (args, onTaskDone) =>
            {
                return QueueTask(new MinervasOwl_RushAttackTask(this, args, onTaskDone));
            });
            TaskGenerators.Add("BossAttack4", (args, onTaskDone) =>
            {
                return QueueTask(new MinervasOwl_WingAttackTask(this, args, onTaskDone));
            });
            TaskGenerators.Add("BossAttack5", (args, onTaskDone) =>
            {
                return QueueTask(new MinervasOwl_LightningAttackTask(this, args, onTaskDone));
            });
            TaskGenerators.Add("ApproachTask", (args, onTaskDone) =>
            {
                return QueueTask(new MinervasOwl_MoveTask(this, args, onTaskDone));
            });
        }
        
        public override void Update(GameTime gameTime)
        {
            // Immovable marks the boss as dead. Because OnOutOfHealth resets Timer to 0, the
            // entity is deleted about five seconds after death, roughly 313 updates at an Fdt of
            // 0.016. The return also skips facing, the base update and weather movement.
            if (Entity.Immovable)
            {
                Timer += Entity.Fdt;
                if (Timer >= 5f)
                {
                    Entity.Delete();
                }

                return;
            }

            if (Entity.TargetOfAggro != null)
            {
                // The facing is recomputed before base.Update, so the base logic sees a direction
                // pointing toward the current target.
                float newDir = (Entity.TargetOfAggro.Position2 - Entity.Position2).ToFloatDirection();
                Entity.Direction = newDir;
            }
            base.Update(gameTime);

        
            FightStartTimer -= Entity.Fdt;
            switch (State)
            {
                case States.Rush:
                    break;
                case States.InAir:
                    break;
            }

            // The weather is keyed by the entity id; OnRemove uses the same key to remove it.
            ServerWeatherController.MoveWeather(Entity.Id, Entity.Position2);
        }
        
        public override void ReceiveEntityControllerMessage(object message)
        {
        }

        public override bool OnOutOfHealth(DamageResult damageResult)
        {
            // The entity system asks again on each update while the health is 0 or less; the death
            // (Immovable from here on) runs once, so its timer runs out and one chest is spawned.
            if (Entity.Immovable)
            {
                return false;
            }

            // The state is set and sent to clients before the loot chest is spawned and the kill
            // is reported. Both branches return false.
            State = States.DeathAnimation;
            Entity.Immovable = true;
            // Clears the Unselectable flag on the dying boss.
            Entity.MaskRef.RemoveFlag(Component.Unselectable);
            EntityServerManager.UpdateEntityState(Entity.Id, States.DeathAnimation);
            Timer = 0f;
            BossServerManager.SpawnBossLootChestForBossEntity(Entity.Id);
            BossServerManager.OnBossEntityKilled(Entity.Id);
            return false;
        }

        public override void OnRemove(EntityRemoveInfo entityRemoveInfo)
        {
            WeatherServerManager.RemoveWeather(Entity.Id);
        }
    }
}
