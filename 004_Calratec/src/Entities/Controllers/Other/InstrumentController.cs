/*
 * Plays a drum or lyre note each time a player interacts, with a pitch taken from
 * ServerInstrumentController for the current note index. Each interaction advances the index. Two
 * seconds without interaction resets it, so the next note starts the sequence again.
 */
using Calratec.Entities.Controllers.Other;
using Calratec.Sound;
using ObteRa.Entities.Controllers;
using ObteRa.Helpers;
using Microsoft.Xna.Framework;
using Shared.Entity;
using Shared.Models.Interaction;

namespace Calratec.Entities.Controllers.Other;

public class InstrumentController : FurnitureController
{
    /// <summary>
    /// -1 means no note is in progress, so the first interaction plays note 0.
    /// </summary>
    private int _note = -1;
    private InstrumentType _instrumentType;
    private float _resetTimer;
    
    public override void EntityInitialize()
    {
        base.EntityInitialize();
        _instrumentType = Parameters.GetEnum("instrument", InstrumentType.Drum);
    }

    public override Interaction? GetInteraction(EntityWrapper otherEntity)
    {
        return EntityRepairHelper.ShouldRepairClient(Entity, GameModels.GameState.FurnitureMode)
            ? new Interaction(InteractionType.Repair, Entity)
            : new Interaction(InteractionType.OpenChest, Entity);
    }

    public override void OnInteract(EntityWrapper otherEntity)
    {
        _note++;
        // Every interaction restarts the two-second window before the sequence resets.
        _resetTimer = 2f;
        // Other instrument types play nothing but still advance the note and the timer.
        switch (_instrumentType)
        {
            case InstrumentType.Drum:
                Entity.EmitSoundOneShot(SoundList.Effects_drum_hit, pitch: ServerInstrumentController.GetDrumPitch(_note));
                break;
            case InstrumentType.Lyre:
                Entity.EmitSoundOneShot(SoundList.Effects_lute_hit, pitch: ServerInstrumentController.GetLyrePitch(_note));
                break;
        }
    }

    public override void Update(GameTime gameTime)
    {
        // The timer keeps falling below zero, and the note is set back to -1 every frame until the
        // next interaction.
        _resetTimer -= Entity.Fdt;
        if (_resetTimer <= 0)
        {
            _note = -1;
        }
        
        base.Update(gameTime);
    }
}
