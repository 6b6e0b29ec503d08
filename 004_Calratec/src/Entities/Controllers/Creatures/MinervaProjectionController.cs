/*
 * Extends the ghostly woman controller so that an interaction, after the base handling, plays a
 * voiceover and opens the Minerva projection dialogue tied to this entity.
 */
using Calratec.Entities.Controllers.Other.BehaviorMachine;
using Calratec.GameModels.Managers;
using Calratec.CalratecUI;
using Shared.Entity;
using Calratec.Sound;
using Calratec.CandideUI;

namespace Calratec.Entities.Controllers.Creatures;

public class MinervaProjectionController : GhostlyWomanController
{
    public override void OnInteract(EntityWrapper otherEntity)
    {
        base.OnInteract(otherEntity);
        SoundPlayer.PlayEventOneShot("event:/voiceovers/vx_minerva_interact");
        // No citizen id or closing callback is given, so only EntityId ties the dialogue to this
        // entity.
        CandideDialogueContext currentContext = new CandideDialogueContext
        {
            CurrentCitizenId = null,
            EntityId = Entity.Id,
            OnDialogueClosing = null
        };

        // The dialogue closes beyond 40, as the other world interactables' do.
        PlayerUi.ShowDialogueWindow(currentContext, "world/minerva_projection/minerva_projection", Entity, 40f);
    }
}
