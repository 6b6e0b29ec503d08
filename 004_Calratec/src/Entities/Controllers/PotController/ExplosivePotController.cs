/*
 * Drives the client side of the exploding pot. A state number from the server selects the
 * animation, the looping fuse sound and a light, and removal breaks the pot into debris and leaves
 * a soot mark. OnServerSetState stores State and starts or stops the fuse audio. Update moves that
 * audio with the entity and advances the animation, whose transitions read State. BeforeRender
 * then draws and sets up the light for the same State. EntityInitialize must run first, because
 * the other methods use the state machine it builds, and OnRemove unloads the audio and nulls the
 * field so later null checks skip it.
 */
using System;
using Calratec.Combat;
using Calratec.Database;
using Calratec.Entities.Animations;
using Calratec.GameModels.Managers;
using Calratec.Graphics;
using Calratec.Graphics.VFX;
using Calratec.Multiplayer;
using Calratec.Sound;
using Calratec.Sound.AudioEvent;
using DorleZa.Shared;
using DorleZa.Shared.Graphics;
using DorleZa.Shared.SpacSystem;
using Microsoft.Xna.Framework;
using Shared.Combat;
using Shared.Combat.Spells.Casting;
using Shared.Entity;
using Shared.Entity.Base;
using Shared.Entity.Components;

namespace Calratec.Entities.Controllers.PotController;

public class ExplosivePotController : AbstractController
{
    /// <summary>
    /// Soot decal frames are 32 by 32 pixels, while the debris parts below use 16 by 16 frames.
    /// </summary>
    private static readonly SpriteSheet SootSheet = Content.SpriteSheet( "media/particles/vfx/bomb_soot", 32, 32 );
    private static readonly SpriteSheet PartsSheet = Content.SpriteSheet( "media/particles/debris/exploded_exploding_pot", 16, 16 );
    private EntitySpacAnimationStateMachine _animationStateMachine;
    private AudioEvent _fuseAudioEvent;
    /// <summary>
    /// Seconds left until the next flash tick. It counts down only while Flashing and is zeroed in
    /// every other state.
    /// </summary>
    private float _flashSoundTimer;
    private const float FlashSoundInterval = 0.25f;

    public override void EntityInitialize()
    {
        // A missing spac named exploding_pot aborts initialization with EntityInitializeException,
        // so the controller never runs without its animation data.
        var spac = SpacDataBase.GetSpacOrNull( "exploding_pot" );
        if ( spac == null )
        {
            throw new EntityInitializeException();
        }

        // Each transition starts from the wildcard, so a change of State jumps straight to the
        // matching animation from any current one. Cancelling matches none of the three
        // conditions, so no transition's condition is met in that state.
        _animationStateMachine = new EntitySpacAnimationStateMachine( spac, new State[]
        {
            new( "inactive", false ),
            new( "active", true ),
            new( "flashing", true ),
        }, new[]
        {
            new Transition( "*", "active", () => State == ( int )ExplosivePotState.Fuse ),
            new Transition( "*", "flashing", () => State == ( int )ExplosivePotState.Flashing ),
            new Transition( "*", "inactive", () => State == ( int )ExplosivePotState.None ),
        } );

        // Starts on the inactive animation before any server state arrives.
        _animationStateMachine.SetState( "inactive", false );

        Entity.UsesSpac = true;
        _animationStateMachine.Args = SpacRenderingArgs.Default;
        _animationStateMachine.Args.SetDefaultEntityOffset( Entity );
        // Set after SetDefaultEntityOffset, so this Z value of 13 is the one left in Args.
        _animationStateMachine.Args.Offset.Z = 13f;

        _fuseAudioEvent = AudioEventFactory.CreateAudioEvent( new AudioEventArgs( "event:/effects/exploding_pot_fuse", false, 0.5f, 1f ) );
    }

    public override void OnAttached( EntityWrapper carrierEntity )
    {
        Entity.EmitSoundOneShot( "event:/player/interact/pick_up_pot" );

        base.OnAttached( carrierEntity );
    }

    public override void OnRemove( EntityRemoveInfo entityRemoveInfo )
    {
        // The audio is released before the explosion effects. Nulling the field makes the null
        // checks in OnServerSetState and Update skip it if they run afterwards.
        _fuseAudioEvent?.Unload();
        _fuseAudioEvent = null;

        // Only kills and orphaned removals shatter the pot, and any other removal type leaves
        // without debris or soot.
        if ( entityRemoveInfo.RemoveType is EntityRemoveType.Killed or EntityRemoveType.Orphaned )
        {
            DeathHelper.SyncExplodeAsParts( Entity, null, 30f, 350f, 500f, PartsSheet, 8, new Vector3( 0f, 1f, 0f ), false );

            // The soot mark is added only when the pot is within 16 units of the floor: a pot at
            // height 10 leaves soot, one at 20 does not.
            if ( Entity.HeightFromFloor <= 16f )
            {
                var particle = ParticleSystem.NewParticle();
                ParticleSystem.Position[particle] = new Position { Vector = Entity.Position };
                // Z is moved down to the floor height so the decal lies on the ground even under a
                // pot that is off the floor.
                ParticleSystem.Position[particle].Vector.Z = Entity.FloorHeight;
                ParticleSystem.General[particle].MaxLifeLength = 300f;
                ParticleSystem.Drawable[particle] = new Drawable
                {
                    Color = Vector4.One,
                    SortOffset = 0f,
                    Sprite = SootSheet,
                    Frame = Globals.ParticleRandom.Next( 0, 2 ),
                    Offset = new Vector3( 0f, 0.05f, 0f ),
                    Vertical = false,
                };
                ParticleSystem.Fade[particle] = new Fade { Type = Fade.FadeType.FadeOut, FadeTime = 0.5f };
                // The mask limits the particle to drawing and fading, so it stays in place and
                // fades out with a 0.5 fade time within its 300 maximum life.
                ParticleSystem.Mask[particle] = ParticleMasks.Drawable | ParticleMasks.Fade;
            }
        }
    }

    public override void OnServerSetState( int state )
    {
        State = state;

        // Fuse restarts the fuse sound each time. Flashing and Cancelling start it only when it is
        // not already playing, so a running loop carries on, and None stops it. The early returns
        // in those cases end the method just as break would.
        switch ( State )
        {
            case ( int )ExplosivePotState.Fuse:
                _fuseAudioEvent?.Play();
                break;
            case ( int )ExplosivePotState.Flashing:
                if ( _fuseAudioEvent is null )
                {
                    return;
                }

                if ( _fuseAudioEvent.Playing )
                {
                    return;
                }

                _fuseAudioEvent.Play();
                break;
            case ( int )ExplosivePotState.Cancelling:
                if ( _fuseAudioEvent is null )
                {
                    return;
                }

                if ( _fuseAudioEvent.Playing )
                {
                    return;
                }

                _fuseAudioEvent.Play();
                break;
            case ( int )ExplosivePotState.None:
                _fuseAudioEvent?.Stop( true );
                break;
        }
    }
    
    public override void Update( GameTime gameTime )
    {
        // While the fuse sound plays, it follows the entity's position each frame and is advanced
        // by the frame's elapsed seconds.
        if ( _fuseAudioEvent is { Playing: true } )
        {
            _fuseAudioEvent.SetPosition( Entity.Position );
            _fuseAudioEvent.Update( ( float )gameTime.ElapsedGameTime.TotalSeconds );
        }

        if ( State == ( int )ExplosivePotState.Flashing )
        {
            // Example with Fdt 0.1: the timer goes from 0 to -0.1 and reloads to 0.25, then runs
            // 0.15, 0.05, -0.05 and reloads again, so it reloads every fourth frame. Leaving
            // Flashing zeroes it, so the first Flashing frame reloads at once.
            _flashSoundTimer -= Entity.Fdt;

            if ( _flashSoundTimer <= 0f )
            {
                _flashSoundTimer = FlashSoundInterval;
            }
        }
        else
        {
            _flashSoundTimer = 0f;
        }

        // Advancing the state machine here lets the transition conditions see the State last set
        // by OnServerSetState.
        _animationStateMachine.Update( Entity, Entity.Fdt );

        base.Update( gameTime );
    }

    public override void BeforeRender()
    {
        _animationStateMachine.Draw( Entity );

        // The light exists only in Fuse and Flashing, with radius 24 while the fuse burns and 32
        // while flashing. Every other state, Cancelling included, removes the light component
        // flag.
        if ( State is ( int )ExplosivePotState.Fuse )
        {
            Entity.MaskRef.SetFlag( Component.LightSourceComponent );
            // The component is edited in place through a ref into the entity system's array, after
            // its mask flag is set.
            ref var lightSource = ref Entity.System.LightSourceComponent[Entity.Eid];
            lightSource.Color = new Vector3( 1f, 0.75f, FlashSoundInterval );
            lightSource.Color = new Vector3( 0.75f, 0.45f, 0.1f );
            lightSource.Attenuation = new Vector3( 5f, 0f, 100f );
            lightSource.Radius = 24f;
            lightSource.Offset = new Vector3( 0f, 8f, 16f );
            lightSource.DrawEntityShadows = false;
            lightSource.DrawShadows = false;
            lightSource.SelfShadow = false;
            lightSource.Hardness = 0.4f;
            lightSource.Type = LightSourceComponentType.Default;

            TimeSystem.UpdateTimeBasedLight( Entity );
        }
        else if ( State == ( int )ExplosivePotState.Flashing )
        {
            Entity.MaskRef.SetFlag( Component.LightSourceComponent );
            ref var lightSource = ref Entity.System.LightSourceComponent[Entity.Eid];
            lightSource.Color = new Vector3( 0.75f, 0.45f, 0.1f );
            lightSource.Attenuation = new Vector3( 5f, 0f, 100f );
            lightSource.Radius = 32f;
            lightSource.Offset = new Vector3( 0f, 8f, 16f );
            lightSource.DrawEntityShadows = false;
            lightSource.DrawShadows = false;
            lightSource.SelfShadow = false;
            lightSource.Hardness = 0.4f;
            lightSource.Type = LightSourceComponentType.Default;

            TimeSystem.UpdateTimeBasedLight( Entity );
        }
        else
        {
            Entity.MaskRef.RemoveFlag( Component.LightSourceComponent );
        }
    }

    public override bool OnProjectileHit( int id, CastSpell spell )
    {
        // Returns true only when nothing carries the pot and it rests on the floor, within 0.001
        // units.
        return Entity.CarryingEntity == null && Entity.HeightFromFloor <= 0.001f;
    }

    public override void OnDamaged( DamageResult damageResult )
    {
        // Knockback hits hide the floating damage number whatever the checks below decide.
        if ( damageResult.DamageVfx.Type == DamageVfxType.Knockback )
        {
            damageResult.DamageInfo.ShowDamageText = false;
        }

        // Every path through this method leaves TotalDamageTaken at 0, and the checks differ only
        // in that a non-player source also clears CountAsHit. Carried or lifted pots are handled
        // first, so their hit still counts even when the source is not a player.
        if ( Entity.CarryingEntity != null || Entity.HeightFromFloor > 0.001f )
        {
            damageResult.TotalDamageTaken = 0f;
            return;
        }

        if ( !PlayerHelper.IsPlayer(damageResult.SourceEntity) )
        {
            damageResult.TotalDamageTaken = 0f;
            damageResult.CountAsHit = false;
            return;
        }

        if ( State != ( int )ExplosivePotState.Fuse )
        {
            damageResult.TotalDamageTaken = 0f;
            return;
        }

        damageResult.TotalDamageTaken = 0f;
    }
}
