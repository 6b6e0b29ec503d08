/*
 * Drives the boss-fight music from world flags. Each WorldLoad and Update reads three flags from
 * the server world state in priority order: last fighting phase, then bullet hell, then gate. It
 * sends the matching "Transition" value 2, 1 or 0 to the boss music. After a phase has been active
 * and all flags clear, it sends 3 and starts a ten-second timer that Update counts down; once the
 * timer falls below zero, the tracked state resets. On its first Update it also strips the
 * damagable flag from every entity in the system except the arena flag, Pyzifax and players.
 */
using System.Drawing;
using DorleZa.Shared.Serialization.Attributes;
using Calratec.CandideUI;
using Calratec.Graphics;
using Calratec.Multiplayer;
using Calratec.Multiplayer.Models;
using Calratec.Sound;
using Calratec.Sound.MusicAmbienceSystems;
using ObteRa;
using ObteRa.Entities.ControllerSets.SatyrBoss;
using ObteRa.Models.Worlds;
using Microsoft.Xna.Framework;
using Shared;
using Shared.Entity.Components;
using Shared.Helpers;

namespace Calratec.Entities.Controllers.Other.SatyrBoss;

public class SatyrBossArenaController : Shared.Entity.Base.AbstractController
{
    public override void EntityInitialize()
    {
        // Cleared here so the first Update after initialization runs the flag-stripping pass.
        _hasRemovedHealthComponentsOnDecoration = false;
    }

    public override void WorldLoad()
    {
        CheckBossMusic();
    }

    [Unmanaged] private bool _incremented;
    [Unmanaged] private int _parameterValue;
    private bool _hasRemovedHealthComponentsOnDecoration;

    public override void EntityUnload()
    {
        // Resets the tracked music state only if a phase had been entered.
        Decrement();
    }

    public override void Update(GameTime gameTime)
    {
        if (!_hasRemovedHealthComponentsOnDecoration)
        {
            foreach (var entityWrapper in Entity.System.GetEntityWrappers())
            {
                if (entityWrapper.BaseGuid == EntityIds.SatyrBossArenaFlag) continue;
                if (entityWrapper.BaseGuid == EntityIds.Pyzifax) continue;
                if (PlayerHelper.IsPlayer(entityWrapper)) continue;
                entityWrapper.MaskRef.RemoveFlag(Component.DamagableEntity);
            }

            _hasRemovedHealthComponentsOnDecoration = true;
        }

        if (_startedEndTimer)
        {
            // Counted down before CheckBossMusic so the timer it compares is current for this
            // frame.
            _stopTimer -= (float)gameTime.ElapsedGameTime.TotalSeconds;
        }
        
        CheckBossMusic();
    }
    
    private void SetParameterValue(int value)
    {
        // Unchanged values are skipped, so the parameter is sent only on change; Decrement sets
        // -1, which forces the next value to be sent.
        if (value == _parameterValue) return;
        _parameterValue = value;
        MusicSoundSystem.SetBossMusicFMODParameter(new FmodParameter("Transition",_parameterValue,false));
    }

    private void Increment()
    {
        if (_incremented) return;
        _incremented = true;
    }

    private void Decrement()
    {
        if (!_incremented) return;
        _startedEndTimer = false;
        _incremented = false;
        _parameterValue = -1;
    }

    private void CheckBossMusic()
    {
        // With no world model for this system's world id, nothing changes.
        if (!ServerGameState.Worlds.TryGetValue(Entity.System.WorldId, out WorldModel world))
        {
            return;
        }
        
        if (world.Get(ServerSatyrBossArenaController.LastFightingPhaseFlagName) == 1)
        {
            Increment();
            SetParameterValue(2);
            return;
        }
        if (world.Get(ServerSatyrBossArenaController.BulletHellFlagName) == 1)
        {
            Increment();
            SetParameterValue(1);
            return;
        }
        if (world.Get(ServerSatyrBossArenaController.GateFlagName) == 1)
        {
            Increment();
            SetParameterValue(0);
            return;
        }
        //0 gate
        //1 bullethell
        //2 nonbullethell

        if (!_incremented) return;

        // Starts the timer only once; later calls leave the running countdown untouched.
        if (!_startedEndTimer)
        {
            _startedEndTimer = true;
            _stopTimer = 10;
        }

        SetParameterValue(3);
        if (_startedEndTimer && _stopTimer < 0 || !_startedEndTimer)
        {
            Decrement();
        }
    }

    private bool _startedEndTimer ;
    private float _stopTimer;
}
