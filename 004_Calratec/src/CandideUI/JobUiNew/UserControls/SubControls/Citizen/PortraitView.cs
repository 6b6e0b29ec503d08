/*
 * Draws an icon on top of a size-specific background frame sprite. The icon's size flag fixes the
 * panel's width and height, the padding that insets the icon, and which frame sheet InternalDraw
 * paints. The static sheets are loaded once per type and are shared, and PortraitViewSheet uses
 * BigSheet.
 */
namespace Calratec.CandideUI.JobUiNew.UserControls.SubControls.Citizen;

using System;
using DorleZa.Shared;
using DorleZa.Shared.Graphics;
using DorleZa.Shared.SpacSystem;
using Calratec.CandideUI.Components;
using Calratec.CandideUI.Components.Holder;
using Calratec.CandideUI.Containers;
using Calratec.CandideUI.JobUiNew.Components;
using Calratec.Entities.Animations;
using Calratec.Entities.Controllers.CitizenController;
using Calratec.GameModels.Models.Citizens;
using Microsoft.Xna.Framework;

public class PortraitView : CandidePanel
{
    /// <summary>
    /// Loaded once when the type is first used and shared by every instance.
    /// </summary>
    public static readonly SpriteSheet BigSheet = Content.SpriteSheet("media/interface/new_ui_parts/portrait_big");
    public static readonly SpriteSheet HugeSheet = Content.SpriteSheet("media/interface/new_ui_parts/portrait_96x96");
    public static readonly SpriteSheet LargeSheet = Content.SpriteSheet("media/interface/new_ui_parts/portrait_32x32");
    public static readonly SpriteSheet MediumSheet = Content.SpriteSheet("media/interface/new_ui_parts/portrait_24x24");

    private readonly CandideIcon _candideIcon;

    /// <summary>
    /// Passes through to the inner icon, so setting it changes the picture but not the frame.
    /// </summary>
    public string? Icon
    {
        get => _candideIcon.Icon;
        set => _candideIcon.Icon = value;
    }

    public PortraitView(IconFlag iconFlag)
    {
        _candideIcon = new CandideIcon(iconFlag);
        // The panel takes the icon's full size, and the padding below then insets the icon inside
        // that area.
        var iconSize = CandideIcon.GetIconSizeForFlags(iconFlag);
        Width = (int)iconSize.X;
        Height = (int)iconSize.Y;

        // Only the size bits are kept. A flag holding more than one size, such as Medium and Large
        // together, matches no case and throws.
        switch (_candideIcon.IconFlags & (IconFlag.Medium | IconFlag.Large | IconFlag.Huge))
        {
            case IconFlag.Large:
                Padding = new CandideThickness(9, 9, 8, 8);
                break;
            case IconFlag.None:
            case IconFlag.Medium:
            case IconFlag.Huge:
                Padding = new CandideThickness(5);
                break;
            default:
                throw new ArgumentOutOfRangeException();
        }

        AddChild(_candideIcon);
    }

    /// <summary>
    /// The frame is painted at BorderBounds.Location before the base draw, so the child icon
    /// renders over it. With no size flag, no frame is drawn.
    /// </summary>
    protected override void InternalDraw(UiRenderContext context)
    {
        var bounds = BorderBounds;
        var topRight = bounds.Location.ToVector2();

        switch (_candideIcon.IconFlags & (IconFlag.Medium | IconFlag.Large | IconFlag.Huge))
        {
            case IconFlag.Medium:
                context.DrawSprite(MediumSheet, 0, topRight, Vector2.One);
                break;
            case IconFlag.Large:
                context.DrawSprite(LargeSheet, 0, topRight, Vector2.One);
                break;
            case IconFlag.Huge:
                context.DrawSprite(HugeSheet, 0, topRight, Vector2.One);
                break;
            case IconFlag.None:
                break;
            default:
                throw new ArgumentOutOfRangeException();
        }

        base.InternalDraw(context);
    }
}
