/*
 * Defines fixed interface and item colours as static readonly values, and maps an item tier to one
 * of them through an int extension method.
 */
using Microsoft.Xna.Framework;

namespace Calratec.Graphics;

/// <summary>
/// The colours that the interface and the world's floating texts share: text by its meaning, and
/// an item's name by its tier (see Shared.Models.Items.ItemTier).
/// </summary>
public static class StyleHelper
{
    /// <summary>
    /// The int constructor leaves alpha at 255, so every colour here is opaque.
    /// </summary>
    public static readonly Color TextNormalColor = new(235, 228, 214);
    public static readonly Color TextDescriptionColor = new(176, 168, 156);
    public static readonly Color TextDisabledColor = new(120, 116, 110);
    public static readonly Color TextWarningColor = new(226, 72, 60);
    public static readonly Color TextYellowColor = new(244, 206, 76);
    public static readonly Color TextGreenColor = new(110, 204, 96);
    public static readonly Color TextUseGreenColor = new(150, 230, 120);
    public static readonly Color TextBlueColor = new(86, 152, 232);
    public static readonly Color TextLightBlue = new(150, 206, 250);
    public static readonly Color TextPurpleColor = new(178, 110, 230);
    public static readonly Color TextOrangeColor = new(240, 146, 50);
    /// <summary>
    /// These two aliases copy the values of TextWarningColor and TextYellowColor. Those must stay
    /// declared above them, because static fields initialise in text order.
    /// </summary>
    public static readonly Color RedWarningText = TextWarningColor;
    public static readonly Color YellowText = TextYellowColor;
    public static readonly Color DarkPurple = new(40, 24, 52);

    public static readonly Color ColorItemGray = new(150, 150, 150);
    public static readonly Color ColorItemWhite = new(240, 240, 240);
    public static readonly Color ColorItemGreen = new(96, 214, 84);
    public static readonly Color ColorItemBlue = new(70, 140, 240);
    public static readonly Color ColorItemPurple = new(170, 90, 240);
    public static readonly Color ColorItemOrange = new(250, 150, 40);
    public static readonly Color ColorItemGold = new(250, 214, 70);

    /// <summary>
    /// Tier 0 and below, negatives included, give gray, and tiers 1 to 5 rise through white, green,
    /// blue, purple and orange. Anything above 5 is gold, so 3 gives blue and 9 gives gold.
    /// </summary>
    public static Color GetItemTierColor(this int tier) => tier switch
    {
        <= 0 => ColorItemGray,
        1 => ColorItemWhite,
        2 => ColorItemGreen,
        3 => ColorItemBlue,
        4 => ColorItemPurple,
        5 => ColorItemOrange,
        _ => ColorItemGold,
    };
}
