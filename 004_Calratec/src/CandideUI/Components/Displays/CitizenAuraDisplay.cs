/*
 * Builds the row for one citizen aura: an icon with the remaining time overlaid in its corner,
 * beside the aura's translated name, all inside a holder that supplies a tooltip. The icon, the
 * name and the background's buff flag come from the aura database by the model's DataId. The
 * tooltip text is produced from the aura model each time the tooltip content is requested.
 * Non-buff auras get a red background.
 */
using System.Collections.Generic;
using System.Text;
using Calratec.CandideUI.Components.Holder;
using Calratec.CandideUI.Containers;
using Calratec.CalratecUI.Helpers;
using Calratec.Graphics;
using DorleZa.Shared.Graphics;
using Shared.Data;
using Shared.Models.Auras;
using Microsoft.Xna.Framework;
using Shared.Text;

namespace Calratec.CandideUI.Components.Displays;

public class CitizenAuraDisplay : CandidePanel
{
    public CitizenAuraDisplay(CitizenAuraModel aura)
    {
        Padding = new(1);
        HorizontalAlignment = HorizontalAlignment.Stretch;
        CitizenAuraInfo citizenAuraInfo = CitizenAuraDatabase.GetAuraOrMissing(aura.DataId);

        CandideGrid grid = new()
        {
            ColumnsProportions =
            {
                Proportion.Auto, Proportion.Fill
            }
        };

        //Icon
        CandidePanel iconPanel = new();
        CandideIcon candideIcon = new(IconFlag.Medium)
        {
            Icon = citizenAuraInfo.Icon,
            Margin = new CandideThickness(4, 4, 5, 4)
        };
        
        // Despite its name, this label shows the remaining time, Duration minus Timer, and is left
        // empty for auras with no positive Duration; its text is set only here.
        CandideTextLabel nameTextLabel = new()
        {
            Text = aura.Duration > 0 ? TimeTextHelper.GetTimeDisplayShortened(aura.Duration - aura.Timer) : string.Empty,
            VerticalAlignment = VerticalAlignment.Bottom,
            HorizontalAlignment = HorizontalAlignment.Right,
            TextStyle = CandideTextStyle.ItemStackText,
            Padding = new CandideThickness(0, 0, 0, 2)
        };
        
        iconPanel.AddChild(candideIcon);
        iconPanel.AddChild(nameTextLabel);

        //Hover area
        CandideHolderBase holder = new()
        {
            HorizontalAlignment = HorizontalAlignment.Stretch,
            GetTooltipContent = () =>
            {
                // The stat description is written into a StringBuilder, and the resulting string
                // is turned into elements by TextToUiElementsHelper.
                StringBuilder stringBuilder = new();
                StatDescriptionText.GetTextDescription(aura, stringBuilder);

                List<CandideUiElement> result = new()
                {
                    TextToUiElementsHelper.ParseString(stringBuilder.ToString(), null)
                };
                if (aura.Duration > 0)
                {
                    result.Add(new CandideTextLabel()
                    {
                        Text = StringDefinitions.GetFormatString("Aura_TimeRemaining", TimeTextHelper.SecondsToDescriptionText(aura.Duration - aura.Timer)),
                        Wrap = true
                    });
                }
                
                //Flavour
                if (aura.Type == CitizenAuraType.Trait)
                {
                    // Only trait auras get a flavour line. Its text and colour follow the model's
                    // IsBuff, whereas the red background at the end follows the database entry's
                    // IsBuff.
                    result.Add(new CandideTextLabel()
                    {
                        StringId = aura.IsBuff ? "Citizens_PositiveTrait" : "Citizens_NegativeTrait",
                        TextColor = aura.IsBuff ? StyleHelper.TextGreenColor : StyleHelper.RedWarningText,
                    });
                }
                
                return result;
            }
        };
        
        TranslationCenteredTextLayout nameLabel = new()
        {
            StringId = citizenAuraInfo.Name,
            GridColumn = 1,
            VerticalAlignment = VerticalAlignment.Center,
        };
        
        grid.AddChild(iconPanel);
        grid.AddChild(nameLabel);
        holder.SetChild(grid);
        
        if (!citizenAuraInfo.IsBuff)
            Background = Color.Red;
        
        AddChild(holder);
    }
}
