/*
 * Tasks that the owl boss's controller runs: five attacks built on one staged base, and a walk
 * toward the target. The base task advances Timer every frame and looks up which state the
 * timetable puts it in. On entering a new state it sets the controller's State and calls OnStep,
 * where each attack moves the owl, hits around a point, or tells the players what to draw. When
 * Timer passes the last step's Until, the task is finished and the owl returns to States.Normal,
 * as it does after the walk.
 */
using DorleZa.Shared.Helpers;
using Microsoft.Xna.Framework;
using ObteRa.Entities.CommonTasks;
using ObteRa.Entities.ControllerSets.MinervasOwl.Messages;
using ObteRa.ServerServices;
using Shared.Combat;
using Shared.Entity;
using Shared.Entity.Base;
using States = ObteRa.Entities.ControllerSets.MinervasOwl.ServerMinervasOwlBossController.States;
using TaskStatus = Shared.Entity.Base.TaskStatus;

namespace ObteRa.Entities.ControllerSets.MinervasOwl
{
    /// <summary>
    /// An attack of the owl: its states one after the other, each for its time, at its target;
    /// OnStep does what the attack does as each state begins. Afterwards the owl is back to normal.
    /// </summary>
    public abstract class MinervasOwl_StagedAttackTask(EntityControllerBase controller, ControllerActionArgs args, Action<TaskStatus> onTaskDoneSendStatus)
        : AbstractControllerTask(controller, args, onTaskDoneSendStatus)
    {
        /// <summary>
        /// All five attacks deal this same damage per hit, however large their radius.
        /// </summary>
        public static readonly DamageTypesArray HitDamage = new(0, 0, 0, 10, 0, 0, 0, 0, 0);

        /// <summary>
        /// Starting at -1 means the first Update always differs from step 0, so the first state is
        /// entered at once.
        /// </summary>
        private int _step = -1;

        /// <summary>
        /// Each state of the attack and until when (seconds from its start) it lasts.
        /// </summary>
        protected abstract (int State, float Until)[] Steps { get; }

        protected abstract void OnStep(int state, EntityWrapper target);

        /// <summary>
        /// Update reads Args.Target without a null check, so this guard is what keeps a targetless
        /// attack from starting.
        /// </summary>
        public override bool CanStart() => Args.Target != null;

        public override void Start()
        {
            base.Start();
            // Clears any acceleration left from walking, so that only the attack's own steps move
            // the owl.
            Entity.Acceleration = Vector3.Zero;
        }

        public override void Update(GameTime gameTime)
        {
            Timer += (float)gameTime.ElapsedGameTime.TotalSeconds;
            if (Args.Target.Removed)
            {
                Fail();
                return;
            }

            // This is the first step whose Until is still ahead of Timer. For example, with the
            // peck steps, Timer 0.7 gives index 1 (Peck), because 0.7 < 0.9. Past the last Until
            // it gives -1.
            int step = Array.FindIndex(Steps, s => Timer < s.Until);
            // OnStep runs once per state, on the frame it begins, and never again while the state
            // lasts.
            if (step < 0 || step == _step)
            {
                return;
            }

            _step = step;
            Controller.State = Steps[step].State;
            OnStep(Steps[step].State, Args.Target);
        }

        public override bool IsDone()
        {
            // The end is the last step's Until, for example 1.5 s for the peck and 2.6 s for the
            // slam.
            if (Timer < Steps[^1].Until)
            {
                return false;
            }

            Status = TaskStatus.Finished;
            return true;
        }

        public override void OnTaskDone()
        {
            Controller.State = States.Normal;
            base.OnTaskDone();
        }

        /// <summary>
        /// Hits every other entity within the radius of the point, away from it.
        /// </summary>
        protected void HitAround(Vector2 point, float radius)
        {
            // The found entities are copied to an array first, so the loop is not walking the area
            // query while damage is being applied.
            foreach (EntityWrapper entity in Entity.System.GetEntitiesInCircleArea(point, radius).ToArray())
            {
                if (entity.Id != Entity.Id && !entity.Removed)
                {
                    SharedCombatHandler.CalculateAndApplyDamage(Entity, entity, HitDamage, new Vector3(point, Entity.Position.Z), null, DamageSourceType.EntityMeleeHit);
                }
            }
        }

        /// <summary>
        /// Tells the players, where this process runs the owl's server.
        /// </summary>
        protected void Send(object message)
        {
            // Without this, an owl not in the server's entity table would send nothing.
            if (ServerGameState.Entities.ContainsKey(Entity.Id))
            {
                EntityServerService.SendEntitiesControllerMessage(Entity, message);
            }
        }
    }

    /// <summary>
    /// The owl pecks where its target stands.
    /// </summary>
    public class MinervasOwl_PeckAttackTask(EntityControllerBase controller, ControllerActionArgs args, Action<TaskStatus> onTaskDoneSendStatus)
        : MinervasOwl_StagedAttackTask(controller, args, onTaskDoneSendStatus)
    {
        /// <summary>
        /// The peck charges until 0.6 s, strikes at 0.6 s and recovers until 1.5 s.
        /// </summary>
        private static readonly (int, float)[] PeckSteps = [(States.PeckCharge, 0.6f), (States.Peck, 0.9f), (States.PeckCooldown, 1.5f)];
        protected override (int State, float Until)[] Steps => PeckSteps;

        protected override void OnStep(int state, EntityWrapper target)
        {
            if (state == States.Peck)
            {
                // The strike spot is the target's position at the moment Peck begins. A target
                // that moves away during the strike is not followed.
                Send(new PeckAttackMessage { StrikePosition = target.Position });
                HitAround(target.Position2, 24);
            }
        }
    }

    /// <summary>
    /// The owl rushes at its target and hits what stands where it ends.
    /// </summary>
    public class MinervasOwl_RushAttackTask(EntityControllerBase controller, ControllerActionArgs args, Action<TaskStatus> onTaskDoneSendStatus)
        : MinervasOwl_StagedAttackTask(controller, args, onTaskDoneSendStatus)
    {
        public const float RushSpeed = 300f;
        /// <summary>
        /// The owl charges for 0.8 s and rushes for 0.6 s, covering up to 300 × 0.6 = 180 units,
        /// then rests until 2 s.
        /// </summary>
        private static readonly (int, float)[] RushSteps = [(States.RushCharge, 0.8f), (States.Rush, 1.4f), (States.RushCooldown, 2f)];
        protected override (int State, float Until)[] Steps => RushSteps;

        protected override void OnStep(int state, EntityWrapper target)
        {
            if (state == States.Rush)
            {
                // The direction is fixed where the target stood as the rush began, and is not
                // steered afterwards.
                Entity.Velocity = new Vector3((target.Position2 - Entity.Position2).NormalizeReturnSafe() * RushSpeed, Entity.Velocity.Z);
            }
            else if (state == States.RushCooldown)
            {
                Entity.Velocity = new Vector3(0, 0, Entity.Velocity.Z);
                // The stop and the hit both fall at 1.4 s, the moment RushCooldown begins, centred
                // on wherever the owl ended up.
                HitAround(Entity.Position2, 32);
            }
        }
    }

    /// <summary>
    /// The owl flaps its wings and hits all around it.
    /// </summary>
    public class MinervasOwl_WingAttackTask(EntityControllerBase controller, ControllerActionArgs args, Action<TaskStatus> onTaskDoneSendStatus)
        : MinervasOwl_StagedAttackTask(controller, args, onTaskDoneSendStatus)
    {
        /// <summary>
        /// Hits at 0.7 s, in a wide radius of 96 around the owl itself.
        /// </summary>
        private static readonly (int, float)[] WingSteps = [(States.WingFlapCharge, 0.7f), (States.WingFlap, 1.1f), (States.WingFlapCooldown, 1.6f)];
        protected override (int State, float Until)[] Steps => WingSteps;

        protected override void OnStep(int state, EntityWrapper target)
        {
            if (state == States.WingFlap)
            {
                HitAround(Entity.Position2, 96);
            }
        }
    }

    /// <summary>
    /// The owl flies up, comes down on its target and hits all around where it lands.
    /// </summary>
    public class MinervasOwl_SlamAttackTask(EntityControllerBase controller, ControllerActionArgs args, Action<TaskStatus> onTaskDoneSendStatus)
        : MinervasOwl_StagedAttackTask(controller, args, onTaskDoneSendStatus)
    {
        /// <summary>
        /// The slam launches until 0.6 s and stays in the air until 1.8 s. At 1.8 s it lands and
        /// hits.
        /// </summary>
        private static readonly (int, float)[] SlamSteps = [(States.Launch, 0.6f), (States.InAir, 1.8f), (States.SlamCooldown, 2.6f)];
        protected override (int State, float Until)[] Steps => SlamSteps;

        protected override void OnStep(int state, EntityWrapper target)
        {
            if (state == States.SlamCooldown)
            {
                // The owl lands on the target's position as it is at 1.8 s, not as it was at
                // launch.
                Entity.Position2 = target.Position2;
                HitAround(Entity.Position2, 64);
            }
        }
    }

    /// <summary>
    /// The owl calls lightning on three spots at its target: it shows them, then strikes them.
    /// </summary>
    public class MinervasOwl_LightningAttackTask(EntityControllerBase controller, ControllerActionArgs args, Action<TaskStatus> onTaskDoneSendStatus)
        : MinervasOwl_StagedAttackTask(controller, args, onTaskDoneSendStatus)
    {
        private static readonly (int, float)[] LightningSteps = [(States.ThunderCharge, 0.8f), (States.ThunderTelegraph, 1.8f), (States.ThunderStrike, 2.4f)];
        private readonly List<Vector2> _spots = [];
        protected override (int State, float Until)[] Steps => LightningSteps;

        protected override void OnStep(int state, EntityWrapper target)
        {
            if (state == States.ThunderTelegraph)
            {
                _spots.Clear();
                // The spots are the target's own position plus two more, each 48 away at its own
                // random angle.
                _spots.Add(target.Position2);
                for (int i = 0; i < 2; i++)
                {
                    _spots.Add(target.Position2 + ServerGlobals.Random.NextFloat(0, MathHelper.TwoPi).AngleToVector() * 48);
                }

                // The message gets its own copy of the spots, apart from the list the strike will
                // read.
                Send(new LightningStrikeMessage { TargetLocations = [.. _spots] });
            }
            else if (state == States.ThunderStrike)
            {
                // The strikes hit at 1.8 s, at the spots shown a second earlier at 0.8 s, so a
                // target that has moved since is missed.
                foreach (Vector2 spot in _spots)
                {
                    HitAround(spot, 24);
                }
            }
        }
    }

    /// <summary>
    /// The owl walks at its target.
    /// </summary>
    public class MinervasOwl_MoveTask(EntityControllerBase controller, ControllerActionArgs args, Action<TaskStatus> onTaskDoneSendStatus)
        : PathFindTask(controller, args, onTaskDoneSendStatus, new PathFindTaskArgs { TargetEntityStopDistance = 48 })
    {
        // The walk needs a target entity to path to; the path-finding stops 48 short of it.
        public override bool CanStart() => Args.Target != null;

        public override void Start()
        {
            base.Start();
            // The state is set after base.Start, so it applies to the walk that the path-finding
            // begins.
            Controller.State = States.Walking;
        }

        public override void OnTaskDone()
        {
            Controller.State = States.Normal;
            base.OnTaskDone();
        }
    }
}
