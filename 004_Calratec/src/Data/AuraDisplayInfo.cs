using Calratec.Graphics.VFX;
using DorleZa.Shared.Models.VFX;

namespace Calratec.Data;

/// <summary>
/// How an aura shows on the client: its icon and name, and the sounds, particles, sprite and spac
/// animations, light and spring played when it is applied, while it lasts and when it is removed.
/// Unset parts show nothing.
/// </summary>
public class AuraDisplayInfo
{
    public string Id;
    public string IconId;
    /// <summary>
    /// Text key of the aura's name; AuraDisplayInfoDataBase replaces a set name with the id plus
    /// its name suffix. Null means the aura has no name to show.
    /// </summary>
    public string Name;
    /// <summary>
    /// Text key of the aura's description, shown under its name in tooltips.
    /// </summary>
    public string Description;
    /// <summary>
    /// True when item tooltips show only the aura's name, without its indented description.
    /// </summary>
    public bool SimplifiedItemTooltip;

    public string SoundEvent;
    public string OnApplySoundEvent;
    public string OnApplyParticleEmitterId;
    public string OnUpdateParticleEmitterId;
    public string OnRemoveParticleEmitterId;
    public string OnApplyVfxSpritesAnimation;
    public AuraDisplayInfoSpacAnimationData? OnApplySpacAnimation;
    public AuraDisplayInfoSpacAnimationData? LoopingSpacAnimation;
    public VfxLightSourceArgs? VfxLightSource;
    public VfxSpringData? VfxSpringData;
}

/// <summary>
/// A spac animation an aura plays: the spac, its animation, how it is drawn, its time scale (null
/// for none) and, for looping ones, the id under which a newer copy replaces an older one.
/// </summary>
public class AuraDisplayInfoSpacAnimationData
{
    public string SpacId;
    public string AnimationName;
    public SpacRenderingArgs SpacRenderingArgs;
    public float? TimeScale;
    public string UniqueId;
}
