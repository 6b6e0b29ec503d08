/*
 * Plays a hint stinger the first time the local player damages this entity and a discovery stinger
 * when it dies. OnKilled reports PlayedCustomSound.
 */
using Calratec.Multiplayer;
using Calratec.Sound;
using DorleZa.Shared.Attributes;
using Shared.Combat;
using Shared.Entity;
using Shared.Entity.Base;

namespace Calratec.Entities.Controllers.Other;

public class SecretBreakableController : AbstractController
{
    /// <summary>
    /// Never reset, so the hint plays at most once for each controller instance.
    /// </summary>
    private bool _playedDamageStinger;

    public override void EntityInitialize()
    {
    }

    public override void OnDamaged(DamageResult damageResult)
    {
        if (_playedDamageStinger)
        {
            return;
        }
        
        // Damage from any other source leaves the flag unset, so a later hit by the local player
        // can still trigger the hint.
        if (!PlayerHelper.IsLocalPlayer(damageResult.SourceEntity))
        {
            return;
        }

        _playedDamageStinger = true;
        SoundPlayer.PlayEventOneShot("event:/music/stingers/secret_hint_spatialized");
    }

    public override OnKilledBehaviour OnKilled(EntityKillInfo info)
    {
        SoundPlayer.PlayEventOneShot("event:/music/stingers/secret_big_discovered_spatialized_dungeon");
        return OnKilledBehaviour.PlayedCustomSound;
    }
}
