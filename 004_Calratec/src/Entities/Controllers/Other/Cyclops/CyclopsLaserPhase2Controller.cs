/*
 * Plays the cyclops phase-2 laser on this controller's behavior machine, driven by
 * CyclopsLaserPhase2Message. Activate stores the source and target entities and raises the
 * StartAttack flag. That flag moves the machine from inactive to active, where one sequence winds
 * up, resets the beam, aims near the target, tracks it while charging, and then shuts the beam
 * off. Once that tree succeeds, the return transition slows the laser's MaxSpeed to zero over
 * _slowDownDuration. WorldLoad creates the two audio events that the trees play and position, and
 * EntityUnload releases them. BeforeRender reshapes the beam source and draws the anchor sprites
 * only while the state is Active.
 */
using System.Text;
using DorleZa.Shared;
using DorleZa.Shared.Graphics;
using DorleZa.Shared.Serialization.Attributes;
using Calratec.GameModels;
using Calratec.Graphics;
using Microsoft.Xna.Framework;
using BM;
using Calratec.Entities.Controllers.Legacy;
using ObteRa.Entities.ControllerSets.Cyclops;
using ObteRa.Entities.Controllers;
using Shared.Entity;
using DorleZa.Shared.Helpers;
using Calratec.Sound;
using Calratec.Sound.AudioEvent;
using BehaviorMachine;

namespace Calratec.Entities.Controllers.Other.Cyclops;

public class CyclopsLaserPhase2Controller : ServerBehaviorMachineController
{
    /// <summary>
    /// These are 72 by 72 frames. Only the anchor drawing in this controller uses them.
    /// </summary>
    public SpriteSheet EyeSprites = Content.SpriteSheet("media/sprites/boss/cyclops/cyclopseye", 72, 72);
    public MovingLaserBeam Laser;
    private const string StartAttack = "StartAttack";
    private EntityWrapper? _target;
    private EntityWrapper? _source;

    public Vector3 LaserOffset;

    private float _startMaxSpeed;
    private float _slowDownTimer;
    /// <summary>
    /// The return transition uses this many seconds to ease MaxSpeed from its captured value down
    /// to zero.
    /// </summary>
    private float _slowDownDuration = 1.25f;
    
    [Unmanaged] private AudioEvent? _laserWallSparkAudioEvent;
    [Unmanaged] private AudioEvent? _laserSourceAudioEvent;

    public override void EntityUnload()
    {
        _laserWallSparkAudioEvent?.Unload();
        _laserWallSparkAudioEvent = null;
        _laserSourceAudioEvent?.Unload();
        _laserSourceAudioEvent = null;
        base.EntityUnload();
    }

    public override void WorldLoad()
    {
        _laserSourceAudioEvent?.Unload();
        // Any previous event is unloaded before it is replaced, so reloading the world does not
        // leave extra instances behind.
        _laserSourceAudioEvent = AudioEventFactory.CreateAudioEvent(new AudioEventArgs("event:/creature/cyclops/cyclops_lazerbeam"));
        
        _laserWallSparkAudioEvent?.Unload();
        _laserWallSparkAudioEvent = AudioEventFactory.CreateAudioEvent(new AudioEventArgs("event:/environment/ancient_temple/lazer_wall_sparks"));
        
        base.WorldLoad();
    }
    
    public override void EntityInitialize()
    {
        // The beam starts at the entity, points along +Y and is 320 long. EffectTime is a random
        // phase between 0 and 10000 drawn from the particle random.
        Laser = new MovingLaserBeam(new LaserBeam
        {
            Source = Entity.Position,
            Direction = Vector3.UnitY,
            Length = 320,
            LeaveTrail = true,
            ShootSparks = true,
            LightStrength = 3,
            LightColor = new Vector3(1, 0, 0),
            BeamColor = new Vector3(1.5f, 0.1f, 0.05f),
            EffectTime = RandomHelper.NextFloat(Globals.ParticleRandom, 0, 10000)
        });
        
        base.EntityInitialize();
    }

    public override void Update(GameTime gameTime)
    {
        // The behavior machine is not ticked until an Activate message has set _source. The trees
        // also read _source.Position without checking it for null.
        if (_source == null)
            return;

        base.Update(gameTime);
    }
    public override StateMachine CreateStateMachine()
    {
        var builder = new SMBuilder();
        StateMachine stateMachine = builder.
            Branch("base", out State baseState).
            Leaf("inactive", out State inactive).
            Leaf("active", out State active).
            End().
            Build();

        // Entering active clears StartAttack, so the inactive-to-active transition cannot fire
        // again after the return until another message raises the flag.
        active.EnterBehaviorTree = BTBuilderPool.Get()
            .Composite(new Sequence())
            .Leaf(new SetVariable<bool>(StartAttack, false))
            .End()
            .Build();

        // The timing is a 1.35 s wind-up, then the 4 s charge, then two waits of 0.34 s after the
        // beam is closed. Play and SetPosition are called on the audio events without null checks,
        // so WorldLoad must have run first.
        active.UpdateBehaviorTree = BTBuilderPool.Get()
            .Composite(new Sequence())
                // Include wind-up time in this behavior tree
                .Leaf(new Wait(1.35f))
                .Leaf(new Custom((context, blackboard, _) =>
                {
                    // Start changes
                    Laser.CustomControlOverMaxSpeed = false;
                    // A zero length and a StopPosition equal to Source collapse the beam to a
                    // point at the eye. BeforeRender skips the beam while its length is 0.
                    Laser.LaserBeam.Length = 0;
                    Laser.LaserBeam.Direction = Vector3.UnitY;
                    Laser.LaserBeam.Source = _source.Position + LaserOffset;
                    Laser.LaserBeam.StopPosition = Laser.LaserBeam.Source;
                    Laser.LaserBeam.ShootSparks = false;
                    Laser.ChaseTarget = false;
                    _laserWallSparkAudioEvent.Play();

                    return Node.Status.Success;
                }))
                .Leaf(new Custom((context, blackboard, _) =>
                {
                    // Find where the target will be
                    if (_target != null)
                    {
                        // The aim point is placed 20 units behind the target along its direction
                        // of motion, at its height above the floor. For a target at (100, 50)
                        // moving toward +X, the aim is (80, 50).
                        Laser.CurrentPosition = new Vector3(_target.Position2, _target.HeightFromFloor) -
                                                _target.Velocity.NormalizeReturnSafe() * 20;
                    }
                    _laserSourceAudioEvent.Play();
                    return Node.Status.Success;
                }))
                .Composite(new ParallelSequence())
                    // At the same time, charge up the laser
                    .Leaf(new Wait(4))
                    .Leaf(new Custom((context, blackboard, _) =>
                    {
                        if (_source == null)
                            return Node.Status.Failure;
                        
                        // The beam source is re-anchored to the source entity each time this runs,
                        // so the beam follows the source as it moves while chasing the target.
                        Laser.ChaseTarget = true;
                        Laser.LaserBeam.Source = _source.Position + LaserOffset;
                        Laser.Update(_source);
                        UpdateLaserAudio(context.deltaTime, true, true);
                        
                        return Node.Status.Success;
                    }))
                .End()
                // Close the laser
                .Leaf(new Custom((context, blackboard, _) =>
                {
                    // The beam and both sounds are stopped, and then the laser is updated once
                    // with the source.
                    StopShooting(); 
                    Laser.Update(_source);
                    
                    return Node.Status.Success;
                }))
                .Leaf(new Wait(0.34f))
                .Leaf(new Wait(0.34f))
            .End()
            .Build();

        // Leaving active by any transition stops the beam and the sounds.
        active.ExitBehaviorTree = BTBuilderPool.Get()
            .Leaf(new Custom((context, blackboard, _) =>
            {
                StopShooting();
                
                return Node.Status.Success;
            }))
            .Build();

        // AddTransition returns a ref, so the assignments below write into the stored transitions
        // and not into copies.
        ref Transition goingInTransition = ref inactive.AddTransition(active);
        ref Transition goingOutTransition = ref active.AddTransition(inactive);

        goingInTransition.Condition = ConditionHelper.Leaf(new BoolCondition(StartAttack, true));
        // Active returns to inactive on a BehaviorTreeSucceeded condition. Its transition tree
        // then runs the slowdown below.
        goingOutTransition.Condition = ConditionHelper.Leaf(new BehaviorTreeSucceeded(null));

        goingOutTransition.OnTransitionBT = BTBuilderPool.Get()
            .Composite(new Sequence())
            .Leaf(new Custom((context, blackboard, _) =>
            {
                Laser.CustomControlOverMaxSpeed = true;
                // The current MaxSpeed is captured so the slowdown eases from it, and the timer is
                // reset for each return.
                _startMaxSpeed = Laser.MaxSpeed;
                _slowDownTimer = 0;
                return Node.Status.Success;
            }))
            .Leaf(new Custom((context, blackboard, _) =>
            {
                if (_source == null)
                    return Node.Status.Failure;

                Laser.LaserBeam.Source = _source.Position + LaserOffset;

                _slowDownTimer += context.deltaTime;

                // Clamp from low to high
                float clampedTime = MathHelper.Clamp(_slowDownTimer / _slowDownDuration, 0, 1);

                // From X...
                Laser.MaxSpeed = MathHelper.Lerp(_startMaxSpeed, 0f, clampedTime);

                // To Y
                Laser.Update(_source);
                UpdateLaserAudio(context.deltaTime, true, true);
                
                // Returning Running keeps this leaf ticking each frame until the full duration has
                // passed.
                return clampedTime >= 1 ? Node.Status.Success : Node.Status.Running;
            }))
            .Leaf(new Custom((context, blackboard, _) =>
            {
                if (_source == null)
                    return Node.Status.Failure;
                
                // After the slowdown, chasing is turned back on with the beam source re-anchored
                // to the source entity.
                Laser.ChaseTarget = true;
                Laser.LaserBeam.Source = _source.Position + LaserOffset;
                
                return Node.Status.Success;
            }))
            .End()
            .Build();

        return stateMachine;
    }

    /// <summary>
    /// The spark sound follows the beam's stop point and the source sound follows its origin. Each
    /// is positioned before it is updated with the frame time.
    /// </summary>
    private void UpdateLaserAudio(float dt, bool sparksAudio = false, bool sourceAudio = false)
    {           
        if (sparksAudio)
        {
            _laserWallSparkAudioEvent.SetPosition(Laser.LaserBeam.StopPosition);
            _laserWallSparkAudioEvent.Update(dt);
        }
        if (sourceAudio)
        {
            _laserSourceAudioEvent.SetPosition(Laser.LaserBeam.Source);
            _laserSourceAudioEvent.Update(dt);
        }
    }

    public override void BeforeRender()
    {
        // The state is compared with the active state of ServerCyclopsLaserPhase2Controller.
        if (State != ServerCyclopsLaserPhase2Controller.States.Active)
            return;
        
        if (Laser.LaserBeam.Length > 0 && _source != null && _target != null)
        {
            Vector2 eye2Target = _target.Position2 - _source.Position2;
            
            int minHeight = 0;
            int maxHeight = 120;
            int minWidth = -120;
            int maxWidth = 120;

            // The target's offset from the source is remapped to nudge the beam origin. X in
            // -120..120 maps to -6..6, and Y in 0..120 maps to -6..0. An offset of (60, 60) gives
            // (3, -3).
            Vector2 relativeLaserPosition = new Vector2(
                eye2Target.X.From0To1Between(minWidth, maxWidth) * 12 - 6,    // Width
                eye2Target.Y.From0To1Between(minHeight, maxHeight) * 6 - 6); // Height

            Vector3 laserSource = _source.Position + LaserOffset;
            Vector3 laserSourceWhole = laserSource + relativeLaserPosition.ToVector3Xz();

            // The visual offset and the nudged source are rewritten every frame, so they replace
            // the plain source that the trees set.
            Laser.LaserBeam.VisualOffset = new Vector3(0, 90, 90);
            Laser.LaserBeam.Source = laserSourceWhole + new Vector3(1.5f, 1, -2.5f);

            // A StopPosition equal to the zero vector means no end point has been computed yet, so
            // nothing is drawn.
            if (Laser.LaserBeam.StopPosition == default)
                return;

            //***************************
            //*** Draw Laser Anchors ****
            //***************************

            Vector3 toAnchor = new Vector3(1, 0, -35);

            Vector3 anchorTwoPos = laserSource + toAnchor;
            float depthOffset = 0.5f;
            // Each layer gets a larger depth offset than the previous one (0.55, 0.6, 0.65, 0.7),
            // which stacks the shadow and the body anchor over the cable frames.
            DrawImmedateSprite(6, anchorTwoPos, depthOffset + 0.05f);
            DrawImmedateSprite(7, laserSourceWhole + toAnchor, depthOffset + 0.1f);

            // Main shadow under the laser beam
            DrawImmedateSprite(0, anchorTwoPos + new Vector3(0, 0, 1), depthOffset + 0.15f);

            // The body anchor the cables attach to
            DrawImmedateSprite(5, anchorTwoPos, depthOffset + 0.2f);

            Laser.LaserBeam.BeforeRender();
        }
    }

    private void DrawImmedateSprite(int frame, Vector3 position, float depthOffset)
    {
        // This is a plain scale without the axis swap used by the eye controller. The translation
        // and depth handling are the same.
        Matrix matrix = Matrix.CreateScale(EyeSprites.SpriteWidth, EyeSprites.SpriteHeight, EyeSprites.SpriteHeight);

        matrix.Translation = position.ToXzy() + new Vector3(0, depthOffset, depthOffset);

        DeferredRenderer.AddImmediateSprite(new ImmediateSprite
        {
            Position = Vector3.Zero,
            Color = Vector4.One,
            Frame = EyeSprites.GetFrame(frame),
            Texture = EyeSprites.Texture,
            MetalMap = EyeSprites.MetalMap,
            NormalMap = EyeSprites.NormalMap,
            HasMatrix = true,
            Matrix = matrix
        });
    }

    public override void ReceiveEntityControllerMessage(object roughMessage)
    {
        if (roughMessage is not CyclopsLaserPhase2Message message)
            return;

        switch (message.Type)
        {
            case CyclopsLaserPhase2MessageTypes.Activate:
                
                // Activate changes nothing unless the source id is present and both the source and
                // the target exist in GameState.Entities.
                if (!message.SourceEntity.HasValue)
                    return;
                
                if (!GameState.Entities.TryGetValue(message.SourceEntity.Value, out var source))
                    return;

                if (!GameState.Entities.TryGetValue(message.Target, out var target))
                    return;

                _source = source;
                _target = target;

                BehaviorMachine.Blackboard.SetValue(StartAttack, true);
                Laser.Target = _target.Id;
                
                // The beam begins at the target's floor-level position.
                Laser.StartPosition = new Vector3(_target.Position2, _target.FloorHeight);
                Laser.CurrentPosition = Laser.StartPosition;
                
                // This fixed offset is added to the source position everywhere the beam origin is
                // computed.
                LaserOffset = new Vector3(-1, 64, 125);
                break;

            case CyclopsLaserPhase2MessageTypes.ChangeTarget:
                // Only the beam's Target id changes here. _target, which the aim step and
                // BeforeRender read, stays as set by Activate.
                BehaviorMachine.Blackboard.SetValue(StartAttack, true);
                Laser.Target = message.Target;
                break;

            case CyclopsLaserPhase2MessageTypes.Deactivate:
                // The machine is reset first, and then the beam and the sounds are stopped
                // directly.
                BehaviorMachine.Reset();
                StopShooting();
                break;
        }
    }

    private void StopShooting()
    {
        Laser.CustomControlOverMaxSpeed = false;
        Laser.LaserBeam.Length = 0;
        Laser.LaserBeam.ShootSparks = false;
        Laser.ChaseTarget = false;

        // Each sound is stopped only if it exists and is playing, so this can run before WorldLoad
        // or after EntityUnload.
        if (_laserSourceAudioEvent is not null && _laserSourceAudioEvent.Playing)
            _laserSourceAudioEvent.Stop(true);
        
        if (_laserWallSparkAudioEvent is not null && _laserWallSparkAudioEvent.Playing)
            _laserWallSparkAudioEvent.Stop(true);
    }

    public override (string text, Color? color) GetToolTip(StringBuilder tooltipBuilder)
    {
        return (string.Empty, null);
    }
}
