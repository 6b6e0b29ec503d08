/*
 * Animates and lights a cooking cauldron and opens a secondary crafting window when used.
 * EntityInitialize builds a one-state spac animation machine, and WorldLoad creates the cooking
 * sound. Update then drives the animation, keeps the sound at the entity's position and advances
 * the Timer that BeforeRender feeds into the light flicker.
 */
using Calratec.CandideUI;
using Calratec.Database;
using Calratec.Entities.Animations;
using Calratec.GameModels;
using Calratec.GameModels.Managers;
using Calratec.Graphics.VFX;
using Calratec.Sound;
using Calratec.Sound.AudioEvent;
using DorleZa.Shared.Helpers;
using Microsoft.Xna.Framework;
using Shared.Entity;

namespace Calratec.Entities.Controllers.Other;

public class CauldronController : InteractableFurnitureController
{
    private EntitySpacAnimationStateMachine _animationStateMachine;

    private AudioEvent _audioEvent;

    public override void EntityInitialize()
    {
        base.EntityInitialize();

        var spac = SpacDataBase.GetSpacOrNull("cauldron_animations");
        // A missing spac asset aborts initialization.
        if (spac == null)
            throw new EntityInitializeException();

        // One state with a wildcard transition that always passes, so any state leads to "active".
        _animationStateMachine = new EntitySpacAnimationStateMachine(
            spac,
            [
                new DorleZa.Shared.SpacSystem.State("active")
            ],
            [
                new DorleZa.Shared.SpacSystem.Transition("*", "active", () => { return true; })
            ]);
        _animationStateMachine.SetState("active", false);
        Entity.UsesSpac = true;

        _animationStateMachine.Args = SpacRenderingArgs.Default;
    }

    public override void EntityUnload()
    {
        _audioEvent?.Unload();
        _audioEvent = null;
    }

    public override void WorldLoad()
    {
        // Created on world load and released in EntityUnload, which nulls it so the null checks in
        // Update skip it afterwards.
        _audioEvent = AudioEventFactory.CreateAudioEvent(new AudioEventArgs("event:/buildings/cauldron_cooking", true, 1, 1));
    }

    public override void Update(GameTime gameTime)
    {
        _animationStateMachine.Update(Entity, Entity.Fdt);
        base.Update(gameTime);

        _audioEvent?.SetPosition(Entity.Position);
        _audioEvent?.Update(Entity.Fdt);

        // Timer only grows and is used for the flicker.
        Timer += Entity.Fdt;
    }

    public override void OnDamaged(Shared.Combat.DamageResult damageResult)
    {
        // Hides damage numbers before the base handler processes the hit.
        damageResult.DamageInfo.ShowDamageText = false;
        base.OnDamaged(damageResult);
    }

    public override void OnInteract(EntityWrapper otherEntity)
    {
        // Ignored while the UI forbids more interactions; an entity without the crafting component
        // opens the window with no station flags.
        if (PlayerUi.DisallowMoreInteractions)
            return;

        PlayerUi.ShowSecondaryCraftingWindow(Entity.Mask.HasFlag(Shared.Entity.Components.Component.CraftingStationComponent)
            ? Entity.CraftingStationFlags
            : [],
            Entity, 64);
    }

    public override void BeforeRender()
    {
        _animationStateMachine.Args.Offset = new Vector3(0, 8, 0);
        _animationStateMachine.Args.DepthOffset = 0;
        _animationStateMachine.Draw(Entity);

        // Each light field is reassigned by ref every frame, so multiplying by the flicker never
        // compounds across frames: a warm color (255, 154, 71) / 255 times 3 goes through
        // UpdateTimeBasedLight and is then scaled by a Timer-driven flicker.
        ref var light = ref Entity.System.LightSourceComponent[Entity.Eid];
        light.Offset = new Vector3(0, 16, 8);
        light.Color = new Vector3(255, 154, 71) / 255f * 3;
        light.Hardness = 0.41f;
        light.Radius = 48;
        light.Attenuation = new Vector3(1, 1024, 64);
        TimeSystem.UpdateTimeBasedLight(Entity);
        var flicker = EffectHelper.FlickerHelper(Timer, 2, 0.05f);
        light.Color *= flicker;
    }
}
