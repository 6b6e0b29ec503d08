/*
 * Sets a static character flag carrying the args' two values on the player character whose id
 * matches the target entity, and deletes the flag again on removal. _flagSetByAura ties removal to
 * the instance that actually created the flag, so a flag that existed before the aura outlives it.
 * Targets not found as a player character are ignored on both apply and remove.
 */
using Calratec.GameModels;
using System;
using Shared.Aura;
using Shared.Aura.Args;
using Shared.Aura.State;
using Shared.Models.Player;
using Shared.Models.Auras;
using Shared.Entity;

namespace Calratec.Entities.Auras;

public class SetCharacterFlagAura : EntityAuraBase
{
    public SetCharacterFlagAura(EntityAuraInfo info, ApplyAuraContext context, AbstractAuraArgs? overrideState = null) : base(
        info, context,
        new SetCharacterFlagAuraState(info, AuraArgsHelper.GetArgs<SetCharacterFlagAuraArgs>(overrideState ?? info.GetStateArgs.Invoke(context))))
    {
    }

    private SetCharacterFlagAuraArgs Args => (SetCharacterFlagAuraArgs)BaseState.CurrentArgs;

    private SetCharacterFlagAuraState State => (SetCharacterFlagAuraState)BaseState;

    private bool _flagSetByAura;
    
    protected override void ApplyEffect(EntityWrapper target, bool firstApply)
    {
        // The entity's Id is used as the character id for the lookup; a target that is not a
        // player gets no flag.
        if (!GameState.TryGetPlayerFromCharacterId(target.Id, out var clientPlayerCharacter))
        {
            return;
        }

        // An existing flag is never overwritten, and removal only deletes a flag this aura
        // set.
        if (clientPlayerCharacter.Character.Flags.ContainsKey(Args.Flag))
        {
            DorleZa.Shared.Helpers.WarningHelper.Warning($"SetCharacterFlagAura: Tried to set Character flag through aura but there already exists flag set for {Args.Flag}. Did you want to do an aura merge perhaps instead?");
            return;
        }
        
        clientPlayerCharacter.Character.Flags[Args.Flag] = new()
        {
            IsStatic = true,
            Value1 = Args.FlagValue1,
            Value2 = Args.FlagValue2
        };
        _flagSetByAura = true;
    }
    
    public override void RemoveEffect(EntityWrapper target)
    {
        if (!GameState.TryGetPlayerFromCharacterId(target.Id, out var clientPlayerCharacter))
        {
            return;
        }

        if (!_flagSetByAura)
        {
            return;
        }
        // Cleared before the removal, so a repeated RemoveEffect cannot delete a flag that was set
        // later by another source.
        _flagSetByAura = false;

        if (!clientPlayerCharacter.Character.Flags.Remove(Args.Flag))
        {
            // Reached when the flag is no longer present; the aura only logs a warning.
            DorleZa.Shared.Helpers.WarningHelper.Warning($"SetCharacterFlagAura: Tried to remove Character flag through aura but it was already gone. Flag ID: {Args.Flag}");
            return;
        }
    }
}
