/*
 * Lays out a two-column grid pairing a CandideIcon with a CandideTextLabel. The icon column is
 * Auto and the label column Fill, and flipOrientation swaps both columns and child order. The
 * label is visible only while its text has non-whitespace content. Its margin and padding start
 * zeroed and are restored from saved copies when it becomes visible, so an empty label takes no
 * space. The class also exposes tooltip delegates and anchor points through ITooltipContent.
 */
using System;
using System.Collections.Generic;
using Calratec.CandideUI.Containers;
using Calratec.CandideUI.Tooltip;
using DorleZa.Shared.Graphics;
using Microsoft.Xna.Framework;
using Shared.Text;

namespace Calratec.CandideUI.Components
{
    public class CandideIconLabel : CandideGrid, ITooltipContent
    {
        public readonly CandideIcon CandideIcon;
        public readonly CandideTextLabel Label;

        /// <summary>
        /// Saved copies of the label's margin and padding. They are applied when the label becomes
        /// visible and refreshed when it is hidden.
        /// </summary>
        private CandideThickness _oldLabelMargin;
        private CandideThickness _oldLabelPadding;
        
        public string Icon {
            get => CandideIcon.Icon;
            set => CandideIcon.Icon = value;
        }
        public string Text {
            get => Label.Text;
            set
            {
                if(Label.Text == value)
                    return;
                Label.Text = value;
                // Visibility follows the text: null, empty or whitespace-only text hides the
                // label.
                Label.Visible = !string.IsNullOrWhiteSpace(Text);
                InvalidateMeasure();
            }
        }
        
        public StringId StringId {
            get => Label.StringId;
            set
            {
                // Ids are compared, so a StringId with the same Id is ignored.
                if(Label.StringId.Id == value.Id)
                    return;
                Label.StringId = value;
                Label.Visible = !string.IsNullOrWhiteSpace(Text);
                InvalidateMeasure();
            }
        }
        
        public Color TextColor
        {
            get => Label.TextColor;
            set => Label.TextColor = value;
        }
        public Color DisabledTextColor
        {
            get => Label.DisabledTextColor;
            set => Label.DisabledTextColor = value;
        }
        public FontStashSharp.RichText.TextHorizontalAlignment TextAlign
        {
            get => Label.TextAlign;
            set => Label.TextAlign = value;
        }

        public CandideThickness LabelPadding
        {
            get => Label.Padding;
            set
            {
                if(Label.Padding == value)
                    return;

                // A visible label takes the padding at once. A hidden one only gets it stored, and
                // the visibility handler applies it when the label is shown.
                if (Label.Visible)
                {
                    Label.Padding = value;
                }

                _oldLabelPadding = value;
            }
        }

        private bool _hideIcon;
        public bool HideIcon {
            get => _hideIcon;
            set
            {
                _hideIcon = value;
                CandideIcon.Visible = !_hideIcon;
            }
        }

        public CandideIconLabel(IconFlag sizeFlags = IconSet.DefaultIconFlag, bool flipOrientation = false)
        {
            CandideIcon = new CandideIcon(sizeFlags)
            {
                GridColumn = flipOrientation ? 1 : 0,
            };

            // The label starts hidden and has a 4-unit margin on the side facing the icon.
            Label = new CandideTextLabel()
            {
                Margin = flipOrientation ? new CandideThickness(0, 0, 4, 0) : new CandideThickness(4, 0, 0, 0),
                VerticalAlignment = VerticalAlignment.Center,
                TextAlign = flipOrientation ? FontStashSharp.RichText.TextHorizontalAlignment.Right : FontStashSharp.RichText.TextHorizontalAlignment.Left,
                HorizontalAlignment = HorizontalAlignment.Stretch,
                GridColumn = flipOrientation ? 0 : 1,
                Visible = false,
            };
            
            // The intended margin and padding are captured first and then zeroed, because the
            // label starts hidden. The handler subscribed below restores them when the label is
            // shown.
            _oldLabelMargin = Label.Margin;
            _oldLabelPadding = Label.Padding;
            Label.Margin = CandideThickness.Zero;
            Label.Padding = CandideThickness.Zero;
            
            // On show, the saved margin and padding are put back. On hide, the current values are
            // recorded so the next show restores them.
            Label.VisibilityChanged += (object sender, bool b) =>
            {
                if (b)
                {
                    Label.Margin = _oldLabelMargin;
                    Label.Padding = _oldLabelPadding;
                }
                else
                {
                    _oldLabelMargin = Label.Margin;
                    _oldLabelPadding = Label.Padding;
                }
            };
            
            
            // Column proportions and child order match the GridColumn values set above, with the
            // icon column sized Auto and the label column sized Fill.
            if (flipOrientation)
            {
                ColumnsProportions.Add(Proportion.Fill);
                ColumnsProportions.Add(Proportion.Auto);
                AddChild(Label, false);
                AddChild(CandideIcon, false);
            }
            else
            {
                ColumnsProportions.Add(Proportion.Auto);
                ColumnsProportions.Add(Proportion.Fill);
                AddChild(CandideIcon, false);
                AddChild(Label, false);
            }
        }

        private Func<IEnumerable<CandideUiElement>> _getTooltipContent;
        public Func<IEnumerable<CandideUiElement>> GetTooltipContent {
            get => _getTooltipContent;
            set
            {
                _getTooltipContent = value;
                // Replacing the content delegate also sets TooltipHasBeenUpdated.
                TooltipHasBeenUpdated = true;
            }
        }

        public Func<CandideTooltipGrowthDirection> GetPreferredTooltipGrowthDirection { get; set; }
    
        /// <summary>
        /// Tooltip anchors sit 2 scaled units outside the top-left and top-right corners of the
        /// bounds.
        /// </summary>
        public Vector2 LocalLeftAnchorPoint => new Vector2(-2 * CandideUiSystem.Scale, -2 * CandideUiSystem.Scale);
        public Vector2 LocalRightAnchorPoint => new Vector2(ActualBounds.Width + 2 * CandideUiSystem.Scale, -2 * CandideUiSystem.Scale);

        public Func<IEnumerable<CandideUiElement>> GetComparisonTooltipContent { get; set; }
        public bool TooltipHasBeenUpdated { get; set; }
    }
}
