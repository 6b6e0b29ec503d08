/*
 * Drives the client side of the poison pot. State picks the active or inactive animation and a
 * green light, and the pot shatters into debris when the server sends the Exploded state or when
 * it is killed. Both routes go through Explode, which the Exploded flag limits to a single burst.
 * The sound on removal plays only for kills.
 */
using System;
using Calratec.Combat;
using Calratec.Database;
using Calratec.Entities.Animations;
using Calratec.GameModels.Managers;
using Calratec.Graphics.VFX;
using Calratec.Sound;
using DorleZa.Shared;
using DorleZa.Shared.Graphics;
using DorleZa.Shared.SpacSystem;
using Microsoft.Xna.Framework;
using Shared.Combat;
using Shared.Entity;
using Shared.Entity.Base;
using Shared.Entity.Components;

namespace Calratec.Entities.Controllers.PotController;

public class PoisonPotController : AbstractController
{
    private static readonly SpriteSheet PartsSheet = Content.SpriteSheet( "media/particles/debris/exploded_fire_pot", 16, 16 );
    private EntitySpacAnimationStateMachine _animationStateMachine;
    /// <summary>
    /// Guard flag set by Explode: once it is true, later Explode calls return at once.
    /// </summary>
    public bool Exploded;

    public override void EntityInitialize()
    {
        State = ( int )PoisonPotState.Active;

        // Without poison_pot spac data, initialization throws, so the other methods can rely on
        // the state machine existing.
        var spac = SpacDataBase.GetSpacOrNull( "poison_pot" );

        if ( spac == null )
        {
            throw new EntityInitializeException();
        }

        // Only inactive and active are linked, and Exploded meets neither condition.
        _animationStateMachine = new EntitySpacAnimationStateMachine( spac, new State[]
        {
            new( "inactive", true ),
            new( "active", true ),
        }, new[]
        {
            new Transition( "inactive", "active", () => State == ( int )PoisonPotState.Active ),
            new Transition( "active", "inactive", () => State == ( int )PoisonPotState.Inactive ),
        } );

        _animationStateMachine.SetState( "active", false );
        Entity.UsesSpac = true;
        _animationStateMachine.Args = SpacRenderingArgs.Default;
        _animationStateMachine.Args.SetDefaultEntityOffset( Entity );
        _animationStateMachine.Args.Offset.Z = 13f;
    }

    public override void OnAttached( EntityWrapper carrierEntity )
    {
        Entity.EmitSoundOneShot( "event:/player/interact/pick_up_pot" );

        base.OnAttached( carrierEntity );
    }

    private void Explode( DamageResult damageResult )
    {
        if ( Exploded )
        {
            return;
        }

        Exploded = true;

        // OnServerSetState passes null here, and OnKilled passes the kill's damage result.
        DeathHelper.SyncExplodeAsParts( Entity, damageResult, 30f, 130f, 170f, PartsSheet, 8, new Vector3( 0f, 5f, 0f ), true );
    }

    public override void OnServerSetState( int state )
    {
        State = state;

        if ( state == ( int )PoisonPotState.Exploded )
        {
            Explode( null );
        }
    }

    public override OnKilledBehaviour OnKilled( EntityKillInfo info )
    {
        Explode( info.DamageResult );

        return default;
    }

    public override void Update( GameTime gameTime )
    {
        _animationStateMachine.Update( Entity, Entity.Fdt );

        base.Update( gameTime );
    }

    public override void BeforeRender()
    {
        _animationStateMachine.Draw( Entity );

        // The green light with radius 20 is set up only while Active.
        if ( State == ( int )PoisonPotState.Active )
        {
            Entity.MaskRef.SetFlag( Component.LightSourceComponent );
            ref var lightSource = ref Entity.System.LightSourceComponent[Entity.Eid];
            lightSource.Color = new Vector3( 0.2f, 0.7f, 0.35f );
            lightSource.Attenuation = new Vector3( 2.4f, 100f, 100f );
            lightSource.Radius = 20f;
            lightSource.Offset = new Vector3( 0f, 12f, 8f );
            lightSource.DrawEntityShadows = false;
            lightSource.DrawShadows = false;
            lightSource.SelfShadow = false;
            lightSource.Hardness = 0.4f;
            lightSource.Type = LightSourceComponentType.Default;

            TimeSystem.UpdateTimeBasedLight( Entity );
        }
    }

    public override void OnRemove( EntityRemoveInfo entityRemoveInfo )
    {
        // Glass smash plays only on a kill, and base.OnRemove always runs afterwards.
        if ( entityRemoveInfo.RemoveType == EntityRemoveType.Killed )
        {
            Entity.EmitSoundOneShot( "event:/hits/destruction/glass_smash" );
        }

        base.OnRemove( entityRemoveInfo );
    }
}
