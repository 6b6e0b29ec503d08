/*
 * Drives the client side of the lightning pot. State chooses the active or inactive animation and
 * a blue light. Explode is reached from OnServerSetState with the Exploded state or from OnKilled,
 * and it shatters the pot once under the Exploded flag. At night the burst also spawns a strong,
 * short-lived light at the pot's position.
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

public class LightningPotController : AbstractController
{
    private static readonly SpriteSheet PartsSheet = Content.SpriteSheet( "media/particles/debris/exploded_fire_pot", 16, 16 );
    private EntitySpacAnimationStateMachine _animationStateMachine;
    /// <summary>
    /// Becomes true on the first Explode call, so a server state change and a kill together still
    /// give one burst.
    /// </summary>
    public bool Exploded;

    public override void EntityInitialize()
    {
        // Active from the start, matching the active animation set below.
        State = ( int )LightningPotState.Active;

        var spac = SpacDataBase.GetSpacOrNull( "lightning_pot" );

        if ( spac == null )
        {
            throw new EntityInitializeException();
        }

        _animationStateMachine = new EntitySpacAnimationStateMachine( spac, new State[]
        {
            new( "inactive", true ),
            new( "active", true ),
        }, new[]
        {
            new Transition( "inactive", "active", () => State == ( int )LightningPotState.Active ),
            new Transition( "active", "inactive", () => State == ( int )LightningPotState.Inactive ),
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

        // The flash light is spawned only at night, so by day the burst shows debris alone.
        if ( TimeSystem.IsNight )
        {
            // Duration and FadeTime are both 10, so the light fades across its whole life. It is
            // placed 8 up on Z from where the entity stands at the moment of the burst.
            VfxPlayer.PlayLightSource( new VfxLightSourceArgs
            {
                Color = new Vector3( 10f, 6.5f, 0f ),
                Attenuation = new Vector3( 0.5f, 36f, 0f ),
                EntityShadows = false,
                TerrainShadows = false,
                Duration = 10f,
                FadeTime = 10f,
                Fade = true,
                FadeType = Calratec.Graphics.Fade.FadeType.FadeOverTime,
                Offset = new Vector3( 0f, 0f, 8f ),
            }, Entity.Position );
        }

        // Debris comes from the sheet held in PartsSheet. A null damage result here means the call
        // came from the server-driven path.
        DeathHelper.SyncExplodeAsParts( Entity, damageResult, 30f, 130f, 170f, PartsSheet, 8, new Vector3( 0f, 5f, 0f ), true );
    }

    public override void OnServerSetState( int state )
    {
        State = state;

        if ( state == ( int )LightningPotState.Exploded )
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
        // Advances the animation by the entity's frame delta, using the overload that takes no
        // entity.
        _animationStateMachine.Update( Entity.Fdt );

        base.Update( gameTime );
    }

    public override void BeforeRender()
    {
        _animationStateMachine.Draw( Entity );

        // Only the Active state lights the pot, with a blue tint and radius 20.
        if ( State == ( int )LightningPotState.Active )
        {
            Entity.MaskRef.SetFlag( Component.LightSourceComponent );
            ref var lightSource = ref Entity.System.LightSourceComponent[Entity.Eid];
            lightSource.Color = new Vector3( 0.35f, 0.4f, 1f );
            lightSource.Attenuation = new Vector3( 3f, 100f, 100f );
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
        // The glass smash plays only for a kill, and base.OnRemove runs for every removal.
        if ( entityRemoveInfo.RemoveType == EntityRemoveType.Killed )
        {
            Entity.EmitSoundOneShot( "event:/hits/destruction/glass_smash" );
        }

        base.OnRemove( entityRemoveInfo );
    }
}
