using System;
using System.Collections.Generic;
using System.Linq;
using Calratec.CalratecUI;
using Calratec.CandideUI.Tooltip;
using Calratec.Input;
using Calratec.Sound;
using DorleZa.Shared;
using DorleZa.Shared.Graphics;

namespace Calratec.CandideUI.Components.Holder;

/// <summary>
/// A slot that content can be picked up from and dropped on, through
/// CandideExtendedInteractionsHandler: a press with nothing dragged picks up GetPickupContent, a
/// press while dragging offers the dragged content to this holder, and a press with Shift (or the
/// controller's partial pickup) runs the special action first. Clicked still fires on a full click.
/// </summary>
public class CandideHolderBase : CandideUiContainerSingleItem, ITooltipContent
{
    public virtual CandideHolderType Type => CandideHolderType.Undefined;

    public bool AcceptsDrop;
    public bool AcceptsPickup = true;

    /// <summary>
    /// Whether the special action (a Shift press, or the controller's partial pickup) is offered.
    /// </summary>
    public bool SpecialActive = true;

    public HolderStyle HolderStyle = HolderStyle.Silver;

    private const int TileSize = 13;

    /// <summary>
    /// The frame of each style, from its chatBox{NAME} sheet.
    /// </summary>
    private static readonly Dictionary<HolderStyle, SpriteSheet> StyleSheets = Enum.GetValues<HolderStyle>()
        .ToDictionary(style => style, style => Content.SpriteSheet($"media/interface/new_ui_parts/chatBox{style}", TileSize, TileSize, Vector2.Zero));

    protected static readonly SpriteSheet Silver_HoverSheet = Content.SpriteSheet("media/interface/new_ui_parts/button_hover_silver", TileSize, TileSize, Vector2.Zero);

    protected static readonly SpriteSheet Silver_ClickSheet = Content.SpriteSheet("media/interface/new_ui_parts/button_clicked_silver", TileSize, TileSize, Vector2.Zero);

    /// <summary>
    /// Played when content is dropped here; an empty or null name plays no sound.
    /// </summary>
    public string DropSoundEvent = "event:/interface/holder_drop";

    private Func<IEnumerable<CandideUiElement>> _getTooltipContent;

    public Func<IEnumerable<CandideUiElement>> GetTooltipContent
    {
        get => _getTooltipContent;
        set
        {
            _getTooltipContent = value;
            TooltipHasBeenUpdated = true;
        }
    }

    public Vector2 LocalLeftAnchorPoint => new Vector2(-2 * CandideUiSystem.Scale, -2 * CandideUiSystem.Scale);
    public Vector2 LocalRightAnchorPoint => new Vector2(InteractionBounds.Width + 2 * CandideUiSystem.Scale, -2 * CandideUiSystem.Scale);
    public Func<IEnumerable<CandideUiElement>> GetComparisonTooltipContent { get; set; }
    public Func<CandideTooltipGrowthDirection> GetPreferredTooltipGrowthDirection { get; set; }
    public bool TooltipHasBeenUpdated { get; set; }

    public override CandideUiElement GetFocusable() => this;

    /// <summary>
    /// An empty holder keeps the room of a large icon's slot (the icon and the 2 pixel border of an
    /// icon button), as the placeholders of construction mode's list keep its grid's size: with
    /// none, a tab of few constructions drew them over each other.
    /// </summary>
    protected override Vector2 InternalMeasure(Vector2 availableSize) =>
        Child == null ? (CandideIcon.GetIconSizeForFlags(IconFlag.Large) + new Vector2(4)) * CandideUiSystem.Scale : base.InternalMeasure(availableSize);

    /// <summary>
    /// The content a pickup from this holder drags; null when there is nothing to pick up.
    /// </summary>
    public virtual ICandideDraggableHolderContent GetPickupContent() => null;

    /// <summary>
    /// Returns whether the special action handled the press.
    /// </summary>
    protected virtual bool OnSpecialAction() => false;

    protected virtual void PlayDropSound()
    {
        if (!string.IsNullOrEmpty(DropSoundEvent))
        {
            SoundPlayer.PlayEventOneShot(DropSoundEvent);
        }
    }

    /// <summary>
    /// Picks up this holder's content when nothing is dragged, otherwise drops the dragged content
    /// here. Returns whether either happened.
    /// </summary>
    public bool TryPickupOrDrop()
    {
        var dragged = CandideExtendedInteractionsHandler.DraggedContent;
        if (dragged == null)
        {
            if (!AcceptsPickup)
                return false;
            var content = GetPickupContent();
            if (content == null)
                return false;
            CandideExtendedInteractionsHandler.SetDraggedContent(content);
            if (content.ContentType == CandideHolderContentType.Item)
                Globals.Game.ClientEventBusManager.SendEvent(ClientKeys.Ui_InventoryItemPickedUp, string.Empty, true);
            return true;
        }

        if (!AcceptsDrop || !dragged.OnDroppedOnHolder(this))
            return false;
        CandideExtendedInteractionsHandler.TakeDraggedContent();
        PlayDropSound();
        return true;
    }

    private void Press(bool special)
    {
        if (!Enabled)
            return;
        if (special && SpecialActive && CandideExtendedInteractionsHandler.DraggedContent == null && OnSpecialAction())
            return;
        TryPickupOrDrop();
    }

    public override void OnMousePrimaryDown()
    {
        base.OnMousePrimaryDown();
        Press(MouseUiInputSystem.IsShiftDown);
    }

    public override void OnControllerAPressed()
    {
        base.OnControllerAPressed();
        Press(false);
    }

    public override void OnControllerPickupPartialDown()
    {
        base.OnControllerPickupPartialDown();
        Press(true);
    }

    /// <summary>
    /// The style's frame, the hover frame while hovered or focused, the pressed frame while the
    /// primary key is held over it; then the content.
    /// </summary>
    protected override void InternalDraw(UiRenderContext context)
    {
        var sheet = IsHovered && Keybinds.UiPrimary.Held() ? Silver_ClickSheet
            : IsHovered || IsFocused ? Silver_HoverSheet
            : StyleSheets[HolderStyle];
        var frame = BorderBounds;
        context.DrawSprite9Box(frame.Width, frame.Height, sheet, frame.Location.ToVector2(), Vector2.One);
        base.InternalDraw(context);
        // A holder that takes the dragged content is framed while the pointer is over it.
        if (IsHovered && AcceptsDrop && CandideExtendedInteractionsHandler.DraggedContent != null)
        {
            var bounds = BorderBounds;
            context.DrawSprite9Box(bounds.Width, bounds.Height, CandideExtendedInteractionsHandler.ActiveGraticuleSpriteSheet,
                bounds.Location.ToVector2(), Vector2.One);
        }
    }
}
