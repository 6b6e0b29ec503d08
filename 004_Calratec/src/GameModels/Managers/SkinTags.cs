/*
 * Integer tags for body and equipment layers; values two and three are unused, so the tags have a
 * gap.
 */
namespace Calratec.GameModels.Managers;

public static class SkinTags
{
    public const int Hair = 0;
    public const int Eyes = 1;
    public const int Shirt = 4;
    public const int Pants = 5;
    public const int Shoes = 6;
    public const int Back = 7;
    public const int Tool = 8;
    public const int Shield = 9;
    public const int Body = 10;
    public const int ToolOffhand = 11;
    public const int Armour = 12;
    public const int Shoulder = 13;
    public const int TopDecoration = 14;
    public const int Sleeves = 15;
    public const int HeadwearBack = 16;
    public const int HeadwearMiddle = 17;
    public const int HeadwearFront = 18;

    /// <summary>
    /// One past the highest tag, eighteen, so an array indexed by tag needs nineteen slots although
    /// only seventeen tags exist.
    /// </summary>
    public const int SkinTagsCount = 19;
}
