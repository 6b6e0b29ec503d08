/*
 * Each entity aura type is registered under its string key by calling the supplied add callback
 * once, with a factory that builds the aura when it is applied. The factories work in three ways.
 * Two build their state object here, from the override args or, if there are none, from the args
 * that info produces for the context. Some pass the override straight to the aura constructor, and
 * the rest ignore it.
 */
using Shared.Aura;
using Shared.Aura.Args;
using Shared.Aura.State;
using Shared.Entity;
using Shared.Models.Auras;

namespace Shared.Data.Auras;

public partial class SharedDataSetup
{
    /// <summary>
    /// The entity aura types that the client and the server build alike, each handed to add with
    /// its key. Every aura takes the info and the apply context; some (stats changes, stun, root
    /// ...) also take the override state.
    /// </summary>
    public static void AddEntityAuraTypes(Action<string, Func<EntityAuraInfo, ApplyAuraContext, AbstractAuraArgs?, AbstractAura<EntityWrapper>>> add)
    {
        // A non-null overrideState wins; otherwise GetStateArgs is invoked with the context.
        // Whichever is chosen goes through AuraArgsHelper.GetArgs, typed to
        // IgnoreCollisionsAuraArgs.
        add("auratype:ignore_collisions", (info, context, overrideState) => new IgnoreCollisionsAura(new IgnoreCollisionsAuraState(info, AuraArgsHelper.GetArgs<IgnoreCollisionsAuraArgs>(overrideState ?? info.GetStateArgs.Invoke(context)))));
        // This factory and the other two-argument ones discard any override passed in, so only
        // info and context shape the aura.
        add("auratype:do_not_generate_threat", (info, context, overrideState) => new DoNotGenerateThreatAura(info, context));
        add("auratype:simple_aura", (info, context, overrideState) => new SimpleAura(info, context, overrideState));
        add("auratype:enraged", (info, context, overrideState) => new EnragedAura(info, context));
        add("auratype:elite", (info, context, overrideState) => new EliteAura(info, context));
        add("auratype:stats_change", (info, context, overrideState) => new StatsChangeAura(info, context, overrideState));
        add("auratype:base_stats", (info, context, overrideState) => new BaseStatAura(info, context));
        add("auratype:stun", (info, context, overrideState) => new StunAura(info, context, overrideState));
        add("auratype:petrified", (info, context, overrideState) => new PetrifiedAura(info, context, overrideState));
        add("auratype:root", (info, context, overrideState) => new RootAura(info, context, overrideState));
        add("auratype:loot", (info, context, overrideState) => new LootAura(new LootAuraState(info, AuraArgsHelper.GetArgs<LootAuraArgs>(overrideState ?? info.GetStateArgs.Invoke(context)))));
        add("auratype:control_potmen", (info, context, overrideState) => new ControlPotmenAura(info, context));
        add("auratype:control_vultures", (info, context, overrideState) => new ControlVulturesAura(info, context));
    }
}
