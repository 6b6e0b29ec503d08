/*
 * Neutral NPC that opens a Yarn dialogue when interacted with, using the dialogue path, starting
 * node and distance from its parameters. With a blank dialogue path it neither offers nor does
 * anything. When removed by death with special behaviour unarmed_satyr, it plays death, gore and
 * log-split sounds, sprays ground blood and scatters satyr death parts.
 */
using DorleZa.Shared.Attributes;
using Calratec.CandideUI;
using Calratec.Combat;
using Calratec.Entities.Controllers.Other.BehaviorMachine;
using Calratec.GameModels;
using Calratec.GameModels.Managers;
using Calratec.Graphics;
using Calratec.Multiplayer;
using Calratec.Sound;
using Microsoft.Xna.Framework;
using Shared.Entity;
using Shared.Entity.Base;
using Shared.Models.Interaction;

namespace Calratec.Entities.Controllers.Other;

[ControllerParameter(typeof(string), "yarn_dialogue_path", DefaultValue = "")]
[ControllerParameter(typeof(string), "yarn_starting_node", DefaultValue = "")]
[ControllerParameter(typeof(float), "dialogue_distance", DefaultValue = 32f)]
[ControllerParameter(typeof(string), "special_behaviour", DefaultValue = "")]
public class YarnNeutralNpcController : AbstractController
{
    private string _dialogueSubPath;
    private float _dialogueDistance;
    private string _startingNode;
    private string _specialBehaviour;

    public override void EntityInitialize()
    {
        _dialogueSubPath = Parameters.GetString("yarn_dialogue_path", "");
        _dialogueDistance = Parameters.GetFloat("dialogue_distance", 32);
        // Empty values become null; a null starting node is what ShowDialogueWindow then receives.
        _startingNode = Parameters.GetStringNullIfEmpty("yarn_starting_node");
        _specialBehaviour = Parameters.GetStringNullIfEmpty("special_behaviour");
    }

    public override Interaction GetInteraction(EntityWrapper otherEntity)
    {
        // Blank or whitespace-only paths count as no dialogue, so no interaction is offered.
        if (string.IsNullOrWhiteSpace(_dialogueSubPath))
        {
            return null;
        }

        return base.GetInteraction(otherEntity);
    }

    public override OnKilledBehaviour OnKilled(EntityKillInfo info)
    {
        // Adds nothing to the base kill handling.
        return base.OnKilled(info);
    }

    public override void OnRemove(EntityRemoveInfo entityRemoveInfo)
    {
        // Removal for any reason other than death skips the death effects.
        if (entityRemoveInfo.RemoveType != EntityRemoveType.Death)
            return;

        if (_specialBehaviour == "unarmed_satyr")
        {
            Entity.EmitSoundOneShot("event:/creature/Satyr/medium/satyr_medium_die");
            Entity.EmitSoundOneShot("event:/hits/destruction/gore");
            Entity.EmitSoundOneShot("event:/hits/destruction/split_wooden_log");
            ParticleHelper.New_SpawnGroundBloodSplatter(Entity.Position, ParticleHelper.GroundBloodParticle.Explosion, ParticleHelper.BloodVfx.ExplosionVfx);
            DeathHelper.SpawnDeathParts(Entity, null, 32, SatyrTinyController.PartsSpriteSheet, 6, new Vector3(0, 7, 6), nScaleMod: 1);
        }

    }
    public override void OnInteract(EntityWrapper otherEntity)
    {
        // The same blank-path check as in GetInteraction keeps a window with no dialogue from
        // opening.
        if (string.IsNullOrWhiteSpace(_dialogueSubPath))
        {
            return;
        }
        // The context carries only the entity id; the starting node may be null when its parameter
        // was empty.
        PlayerUi.ShowDialogueWindow(new CandideDialogueContext()
        {
            CurrentCitizenId = null,
            EntityId = Entity.Id,
            OnDialogueClosing = null,
        }, _dialogueSubPath, Entity, _dialogueDistance, _startingNode);
    }
}
