/*
 * Holds the player's sprite sheets and frame animations in one static place. Each sprite sheet is
 * loaded once through DorleZa.Shared.Content.SpriteSheet when the class is first used, and is then
 * shared. Each animation property builds a new FrameAnimation on every read, so callers never
 * share one playback object. An animation is a list of cell indices into whichever sheet the
 * caller pairs it with, a float, and a bool.
 */
using Calratec.Database;
using DorleZa.Shared.Graphics;

namespace Calratec.Database;

/// <summary>
/// Immutable player assets
/// </summary>
public static class PlayerAssets
{
    
    /// <summary>
    /// Draw offset passed to every sheet below, so changing it shifts all player sprites together,
    /// here by -19 on y.
    /// </summary>
    public static readonly Vector2 DefaultSpriteSheetOffset = new Vector2(0, -19);
    /// <summary>
    /// Unlike the sheet offset this is a Vector3, so it carries a z component, set to 24.
    /// </summary>
    public static readonly Vector3 DefaultCarryingOffset = new Vector3(0, 0, 24);

    /// <summary>
    /// The two size arguments are 48 by 48 for every sheet except the two spear weapon sheets.
    /// </summary>
    public static readonly SpriteSheet IdleSpriteSheet = DorleZa.Shared.Content.SpriteSheet("media/sprites/player/idle", 48, 48, DefaultSpriteSheetOffset);
    
    public static readonly SpriteSheet RunSpriteSheet = DorleZa.Shared.Content.SpriteSheet("media/sprites/player/run", 48, 48, DefaultSpriteSheetOffset);

    public static readonly SpriteSheet LiftingSpriteSheet = DorleZa.Shared.Content.SpriteSheet("media/sprites/player/lift", 48, 48, DefaultSpriteSheetOffset);
    
    public static readonly SpriteSheet ThrowSpriteSheet = DorleZa.Shared.Content.SpriteSheet("media/sprites/player/throw", 48, 48, DefaultSpriteSheetOffset);

    public static readonly SpriteSheet RunCarrySpriteSheet = DorleZa.Shared.Content.SpriteSheet("media/sprites/player/run_carry", 48, 48, DefaultSpriteSheetOffset);
    
    public static readonly SpriteSheet ConstructingSpriteSheet = DorleZa.Shared.Content.SpriteSheet("media/sprites/player/build", 48, 48, DefaultSpriteSheetOffset);
    

    
    /// <summary>
    /// All four combo slash sheets share the same cell size and offset, so a cell index means the
    /// same grid position in each of them.
    /// </summary>
    public static readonly SpriteSheet SwordSpriteSheet = DorleZa.Shared.Content.SpriteSheet("media/sprites/player/combo_slash/sword", 48, 48, DefaultSpriteSheetOffset);
    
    public static readonly SpriteSheet AttackSpriteSheet = DorleZa.Shared.Content.SpriteSheet("media/sprites/player/combo_slash/attack", 48, 48, DefaultSpriteSheetOffset);
    public static readonly SpriteSheet AttackSwingSpriteSheet = DorleZa.Shared.Content.SpriteSheet("media/sprites/player/combo_slash/swing", 48, 48, DefaultSpriteSheetOffset);
    public static readonly SpriteSheet AttackSwingFlipSpriteSheet = DorleZa.Shared.Content.SpriteSheet("media/sprites/player/combo_slash/swingflip", 48, 48, DefaultSpriteSheetOffset);
    
    
    public static readonly SpriteSheet AxeSpriteSheet = DorleZa.Shared.Content.SpriteSheet("media/sprites/player/axe1", 48, 48, DefaultSpriteSheetOffset);
    
    public static readonly SpriteSheet PushSpriteSheet = DorleZa.Shared.Content.SpriteSheet("media/sprites/player/push", 48, 48, DefaultSpriteSheetOffset);
    
    public static readonly SpriteSheet PullSpriteSheet = DorleZa.Shared.Content.SpriteSheet("media/sprites/player/pull", 48, 48, DefaultSpriteSheetOffset);
    
    public static readonly SpriteSheet HandCrossbowSpriteSheet = DorleZa.Shared.Content.SpriteSheet("media/sprites/player/attack_crossbow", 48, 48, DefaultSpriteSheetOffset);

    #region Spear

    public static readonly SpriteSheet AttackSpearThrustSheet = DorleZa.Shared.Content.SpriteSheet("media/sprites/player/spear/thrust", 48, 48, DefaultSpriteSheetOffset);
    /// <summary>
    /// The spear weapon sheets use larger cells (96 for thrust, 64 for slash) than the 48 body
    /// sheets, but keep the same offset.
    /// </summary>
    public static readonly SpriteSheet SpearThrustSheet = DorleZa.Shared.Content.SpriteSheet("media/sprites/player/spear/spear_thrust", 96, 96, DefaultSpriteSheetOffset);
    
    public static readonly SpriteSheet AttackSpearSlashSheet = DorleZa.Shared.Content.SpriteSheet("media/sprites/player/spear/slash", 48, 48, DefaultSpriteSheetOffset);
    public static readonly SpriteSheet SpearSlashSheet = DorleZa.Shared.Content.SpriteSheet("media/sprites/player/spear/spear_slash", 64, 64, DefaultSpriteSheetOffset);
    

    #endregion

    public static readonly SpriteSheet ShieldSpriteSheet = DorleZa.Shared.Content.SpriteSheet("media/sprites/player/holding_shield", 48, 48, DefaultSpriteSheetOffset);

    #region Animations

    /// <summary>
    /// A frame list may repeat an index to hold that cell. Here cell 0 is held for two steps, cell
    /// 1 for three, then cell 0 for two more. Among these animations the trailing bool is true only
    /// for idle, running and push-pull.
    /// </summary>
    public static FrameAnimation IdleAnimation => new FrameAnimation([0, 0, 1, 1, 1, 0, 0], 0.2f, true);
            
    /// <summary>
    /// Most entries pass a fraction such as 1f / 15f as the second argument, but this one and
    /// PushPullAnimation pass 8.
    /// </summary>
    public static FrameAnimation RunningAnimation => new FrameAnimation([0, 1, 2, 3, 4, 5], 8, true);
    
    public static FrameAnimation StoppingAnimation => new FrameAnimation([0, 1, 2], 1f / 60f, false);
    
    public static FrameAnimation LiftingAnimation => new FrameAnimation([3, 4, 5, 6, 7, 8, 8, 7], 1f / 15f, false);
    
    public static FrameAnimation ThrowingAnimation => new FrameAnimation([1, 2, 3, 4, 5, 6], 1f / 15f, false);

    /// <summary>
    /// The three attack stages use the consecutive cell pairs 0–1, 2–3 and 4–5. Each Swosh list
    /// returns to its first cell, while the matching body list holds its second.
    /// </summary>
    public static FrameAnimation Attack1SwoshAnimation => new FrameAnimation([0, 1, 0], 1f / 15f, false);
    public static FrameAnimation Attack1Animation => new FrameAnimation([0, 1, 1], 1f / 15f, false);

    public static FrameAnimation Attack2SwoshAnimation => new FrameAnimation([2, 3, 2], 1f / 15f, false);
    public static FrameAnimation Attack2Animation => new FrameAnimation([2, 3, 3], 1f / 15f, false);

    public static FrameAnimation Attack3SwoshAnimation => new FrameAnimation([4, 5, 4], 1f / 15f, false);
    public static FrameAnimation Attack3Animation => new FrameAnimation([4, 5, 5], 1f / 15f, false);

    
    public static FrameAnimation WoodCuttingAnimation => new FrameAnimation([0, 1], 1f / 6f, false);
    
    public static FrameAnimation GrabbingAnimation => new FrameAnimation([0, 1, 2], 1f / 15f, false);
    public static FrameAnimation PushAnticipationAnimation => new FrameAnimation( [1, 2], 1f / 15f, false);
    public static FrameAnimation PullAnticipationAnimation => new FrameAnimation([1, 2], 1f / 15f, false);
    public static FrameAnimation PushPullAnimation => new FrameAnimation([3, 4, 5, 6], 8, true);
    public static FrameAnimation HandCrossbowAnimation => new FrameAnimation([0, 0, 0], 1f / 15f, false);

    
    /// <summary>
    /// Cell 1 appears ten times between a cell 0 at each end, holding the thrust pose for ten of
    /// the twelve steps.
    /// </summary>
    public static FrameAnimation AttackSpearThrustAnimation => new FrameAnimation([0, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 0], 1f / 15f, false);
    public static FrameAnimation SledgehammerAttack1Animation => new FrameAnimation([0, 1], 1f / 60f, false);
    /// <summary>
    /// Runs from cell 6 through cell 14 (nine steps) at 1f / 15f, while attack 1 uses only cells 0
    /// and 1 at 1f / 60f.
    /// </summary>
    public static FrameAnimation SledgehammerAttack2Animation => new FrameAnimation([6, 7, 8, 9, 10, 11, 12, 13, 14], 1f / 15f, false);

    #endregion
}
