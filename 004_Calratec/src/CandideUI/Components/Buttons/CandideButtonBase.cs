/*
 * Base class for the clickable buttons in this UI. It is a single-child container that reports
 * itself as the focus target and runs OnClickAction on a full mouse click or a full controller A
 * press. While the button is disabled, Update counts down DelayedEnabledTimer and switches the
 * button back on when the timer runs out. It also holds a ButtonStyle and silver and red sprite
 * sheets cut into 13-by-13 tiles, which are loaded once and shared by every instance.
 */
using Calratec.CandideUI.Tooltip;
using Calratec.Input;
using Calratec.Sound;
using DorleZa.Shared.Graphics;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Calratec.CandideUI.Components.Buttons;

public class CandideButtonBase : CandideUiContainerSingleItem
{
    public CandideButtonStyle ButtonStyle;

    protected bool InternalTransformHasBeenApplied = false;

    /// <summary>
    /// Pressed when ForcePress is set, or when the pointer hovers and the primary UI key is held
    /// with nothing being dragged. Holding the key while dragging content therefore never shows a
    /// press.
    /// </summary>
    protected virtual bool IsPressed => ForcePress || (IsHovered && Keybinds.UiPrimary.Held() && CandideExtendedInteractionsHandler.DraggedContent == null);

    public System.Action OnClickAction;

    private static readonly DorleZa.Shared.Graphics.SpriteSheet DisabledSheet = DorleZa.Shared.Content.SpriteSheet("media/interface/new_ui_parts/button_disabled_silver", 13, 13, Vector2.Zero);

    private static readonly DorleZa.Shared.Graphics.SpriteSheet NormalSheet = DorleZa.Shared.Content.SpriteSheet("media/interface/new_ui_parts/button_default_silver", 13, 13, Vector2.Zero);
    
    private static readonly DorleZa.Shared.Graphics.SpriteSheet ClickedSheet = DorleZa.Shared.Content.SpriteSheet("media/interface/new_ui_parts/button_clicked_silver", 13, 13, Vector2.Zero);
    
    private static readonly DorleZa.Shared.Graphics.SpriteSheet HoverSheet = DorleZa.Shared.Content.SpriteSheet("media/interface/new_ui_parts/button_hover_silver", 13, 13, Vector2.Zero);

    private static readonly DorleZa.Shared.Graphics.SpriteSheet RedDisabledSheet = DorleZa.Shared.Content.SpriteSheet("media/interface/new_ui_parts/button_disabled_silver", 13, 13, Vector2.Zero);

    private static readonly DorleZa.Shared.Graphics.SpriteSheet RedNormalSheet = DorleZa.Shared.Content.SpriteSheet("media/interface/new_ui_parts/button_default_red", 13, 13, Vector2.Zero);
    
    private static readonly DorleZa.Shared.Graphics.SpriteSheet RedClickedSheet = DorleZa.Shared.Content.SpriteSheet("media/interface/new_ui_parts/button_clicked_red", 13, 13, Vector2.Zero);
    
    private static readonly DorleZa.Shared.Graphics.SpriteSheet RedHoverSheet = DorleZa.Shared.Content.SpriteSheet("media/interface/new_ui_parts/button_hover_red", 13, 13, Vector2.Zero);

    /// <summary>
    /// Seconds left before a disabled button enables itself. It counts only while Enabled is false
    /// and the value is above zero. For example, 0.5 with 0.016-second frames reaches zero after 32
    /// frames.
    /// </summary>
    public float DelayedEnabledTimer;

    private const int TileSize = 13;

    /// <summary>
    /// When true, IsPressed reports pressed whatever the input state.
    /// </summary>
    protected bool ForcePress;
    public override CandideUiElement GetFocusable()
    {
        return this;
    }

    /// <summary>
    /// Base handling runs first, then the click callback. A null OnClickAction is skipped.
    /// </summary>
    public override void OnMouseFullClick()
    {
        base.OnMouseFullClick();
        OnClickAction?.Invoke();
    }

    public override void OnControllerAFullClick()
    {
        base.OnControllerAFullClick();
        OnClickAction?.Invoke();
    }

    public override void Update(GameTime gameTime)
    {
        // The countdown pauses while the button is enabled. Any time left resumes the next time
        // Enabled becomes false.
        if (Enabled == false && DelayedEnabledTimer > 0)
        {
            DelayedEnabledTimer -= (float)gameTime.ElapsedGameTime.TotalSeconds;
            if (DelayedEnabledTimer <= 0)
            {
                Enabled = true;
            }
        }

        base.Update(gameTime);
    }
}
