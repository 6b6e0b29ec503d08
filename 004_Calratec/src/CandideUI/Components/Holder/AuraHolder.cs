/*
 * Shows one aura as an icon slot with a stack count and a remaining time, and uses the red style
 * when built as a debuff. Assigning AuraInstance calls AuraChanged, which looks up the icon
 * through the aura and display-info databases, fills the labels and installs a tooltip builder.
 * While the holder is visible, Update rewrites the time and stack text each frame, and
 * InternalDraw draws the time again, scaled to fit, beneath the slot. A null aura hides the
 * holder, and the holder starts hidden until an aura is set.
 */
using Calratec.CandideUI.Containers;
using Calratec.CandideUI.Tooltip;
using Calratec.Data;
using Calratec.Database;
using DorleZa.Shared.Graphics;
using Microsoft.Xna.Framework;
using Shared.Aura;
using Shared.Data;
using Shared.Entity;
using Shared.Text;

namespace Calratec.CandideUI.Components.Holder;

public class AuraHolder : CandideHolderBase
{
    private AbstractAura<EntityWrapper> _auraInstance;
    private readonly CandideIcon _icon;
    private readonly CandideTextLabel _durationLabel;
    private readonly CandideTextLabel _stackLabel;

    public AbstractAura<EntityWrapper> AuraInstance
    {
        get => _auraInstance;
        set
        {
            // This is a reference comparison, so assigning the same aura object again skips the
            // refresh; changes inside that aura are picked up by Update instead.
            if (_auraInstance == value) return;

            _auraInstance = value;

            AuraChanged();
        }
    }

    public AuraHolder(bool isDebuff)
    {
        if (isDebuff)
        {
            HolderStyle = HolderStyle.Red;
        }

        _icon = new CandideIcon(IconFlag.Default);
        var iconSize = CandideIcon.GetIconSizeForFlags(IconFlag.Default);
        // The panel takes the default icon size so this holder lines up with other icon slots; the
        // icon and the stack label are layered inside it.
        CandidePanel panel = new()
        {
            Width = (int)iconSize.X,
            Height = (int)iconSize.Y,
            Padding = new CandideThickness(0),
        };
        _durationLabel = new CandideTextLabel
        {
            TextStyle = CandideTextStyle.ItemStackText,
            HorizontalAlignment = HorizontalAlignment.Right,
            VerticalAlignment = VerticalAlignment.Bottom,
            Padding = new CandideThickness(0, 0, 0, -2),
            ShadowColor = Color.Transparent,
        };
        panel.AddChild(_icon);
        _stackLabel = new CandideTextLabel
        {
            TextStyle = CandideTextStyle.ItemStackText,
            HorizontalAlignment = HorizontalAlignment.Left,
            VerticalAlignment = VerticalAlignment.Top,
            Padding = new CandideThickness(0, 0, 0, 0),
            ShadowColor = Color.Transparent,
        };
        panel.AddChild(_stackLabel);
        SetChild(panel);

        Visible = false;
    }

    public void AuraChanged() 
    {
        if (AuraInstance == null)
        {
            Visible = false;
            return;
        }

        Visible = true;
        // The lookup has two steps: the aura's base id gives the aura data, and that data's
        // display id gives the display info that holds the icon.
        var auraDisplayInfo = AuraDisplayInfoDataBase.GetDisplayInfoOrMissing(AuraDataBase.GetAuraOrMissing(AuraInstance.BaseState.BaseAuraId).AuraDisplayId);
        _icon.Icon = auraDisplayInfo.IconId;
        _durationLabel.Text = TimeTextHelper.GetTimeDisplayShortened(AuraInstance.BaseState.TimeLeft);
        _stackLabel.Text = AuraInstance.BaseState.StackAmount.ToString();
        // The stack count is shown only for auras that can stack above one, so an aura with
        // MaxStack 1 keeps the label hidden even though its text is set.
        _stackLabel.Visible = AuraInstance.BaseState.MaxStack > 1;

        // The lambda reads AuraInstance when the tooltip is built, not now, so the tooltip follows
        // later reassignments.
        GetTooltipContent = () =>
        {
            return CandideTooltipHelper.BuildAuraDisplayTooltipContent(AuraInstance);
        };
    }
    
    public override void Update(GameTime gameTime)
    {
        // TimeLeft and StackAmount change without the AuraInstance setter firing, so they are
        // re-read every frame.
        if (Visible && AuraInstance != null)
        {
            _durationLabel.Text = TimeTextHelper.GetTimeDisplayShortened(AuraInstance.BaseState.TimeLeft);
            _stackLabel.Text = AuraInstance.BaseState.StackAmount.ToString();
            _stackLabel.Visible = AuraInstance.BaseState.MaxStack > 1;
        }
        base.Update(gameTime);
    }

    protected override void InternalDraw(UiRenderContext context)
    {
        // The base draw runs first so the time text lands on top of the holder.
        base.InternalDraw(context);
        if (AuraInstance == null)
        {
            return;
        }

        var drawString = TimeTextHelper.GetTimeDisplayShortened(AuraInstance.BaseState.TimeLeft);
        var measureString = Calratec.Graphics.Fonts.FontManager.OculiTabularOutline.RenderFont.MeasureString(drawString);
        var thisBounds = InteractionBounds;
        // The scale is min(0.8, bounds width / text width). For example, with bounds 32 wide and
        // text measuring 50, the ratio is 0.64 and the text is drawn at 0.64; with text measuring
        // 20, the ratio is 1.6, so the 0.8 cap applies.
        var defaultWidthRatio = thisBounds.Width / measureString.X;
        var drawScale = new Vector2(float.Min(0.8f, defaultWidthRatio));
        // x centres the scaled text across the width, and y is the full height, so the text starts
        // at the holder's bottom edge. For example, width 32 and text 20 at scale 0.8 give 16
        // pixels of text, so x = 8.
        var position = new Vector2((thisBounds.Width - measureString.X * drawScale.X) / 2f, thisBounds.Height);

        context.DrawString(Calratec.Graphics.Fonts.FontManager.OculiTabularOutline.RenderFont, drawString, position, 
            Color.White, 
            drawScale);
    }
}
