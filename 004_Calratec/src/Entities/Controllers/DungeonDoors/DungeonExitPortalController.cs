/*
 * A portal that takes the player out of the active dungeon through a timed open action.
 * Interacting with it does nothing unless a dungeon is active. Otherwise it starts a looping
 * unlock sound and begins an open action. Both callbacks of the action set the sound's stoploop
 * parameter to 1. Only the completion callback also calls EnterRoom, which exits the dungeon, and
 * stores object-unlocked as true. The audio event is created on first use and then reused; Update
 * keeps it at the entity's position, and EntityUnload unloads it.
 */
using Calratec.GameModels;
using Calratec.GameModels.Managers;
using Calratec.Sound;
using DorleZa.Shared.Attributes;
using DorleZa.Shared.Helpers;
using DorleZa.Shared.Models;
using LiteNetLib;
using Microsoft.Xna.Framework;
using Shared;
using Shared.ActionInProgress;
using Shared.Entity;
using Shared.Entity.Base;
using Shared.Entity.Components;
using Calratec.ActionInProgress;
using Calratec.Sound.AudioEvent;

namespace Calratec.Entities.Controllers.DungeonDoors;

public class DungeonExitPortalController : AbstractController
{
    private AudioEvent? _unlockingAudioEvent;

    public override void EntityInitialize()
    {
    }

    public override void EntityUnload()
    {
        _unlockingAudioEvent?.Unload();
        base.EntityUnload();
    }

    public override void Update(GameTime gameTime)
    {
        _unlockingAudioEvent?.SetPosition(Entity.Position);
        _unlockingAudioEvent?.Update(Entity.Fdt);
    }

    public override void OnInteract(EntityWrapper otherEntity)
    {
        // defaultparams
        if (GameState.ActiveDungeon == null) return;

        // singleton
        var hitAreas = Array.Empty<ActionInProgressHitArea>();
        var timeToUnlock = 50f;

        // Created on the first interaction only; later interactions reuse the same event.
        _unlockingAudioEvent ??= AudioEventFactory.CreateAudioEvent(new AudioEventArgs("event:/items/chests/chest_unlock"), false, false, Entity);
        // A sound that is already playing is not restarted, and stoploop 0 keeps it looping while
        // the action runs.
        _unlockingAudioEvent.PlayIfStopped(new FmodParameter("stoploop", 0f));

        // OpenObjectActionInProgress behaviour
        otherEntity.Controller.DoActionInProgress(new OpenObjectActionInProgress(hitAreas, otherEntity, this,
            ActionInProgressAnimation.Spell, new StandardOpenObjectActionInProgressController(
                () => {
                    // Stops the loop before leaving the dungeon, so the sound does not keep
                    // looping.
                    _unlockingAudioEvent?.SetFmodParameter(new FmodParameter("stoploop", 1f));
                    EnterRoom();
                    EntityManager.UpdateParameter(Entity.Id, "object-unlocked", true.ToString(), State);
                },
                () => {
                    // Stops the loop on the other outcome too, without exiting or storing the
                    // unlocked flag.
                    _unlockingAudioEvent?.SetFmodParameter(new FmodParameter("stoploop", 1f));
                }, Entity.Id), timeToUnlock, 1f));
    }
    public void EnterRoom()
    {
        if (GameState.ActiveDungeon == null) return;
        // Exits only when the active dungeon has a non-empty id.
        if (GameState.ActiveDungeon.Id == Guid.Empty) return;
        WorldManager.ExitDungeon();
    }
}
