using DorleZa.Shared.Graphics;

namespace Calratec.Data.Icons;

/// <summary>
/// The icon groups whose tables the first commit does not hold (cooking, gods, stats, skills,
/// survival alchemy, system and miscellaneous icons). They add no icons, so lookups of their ids
/// get the default icons.
/// </summary>
public partial class ClientDataSetup
{
    public static void SetupCookingIcons(List<IconData> icons) { }

    public static void SetupGodIcons(List<IconData> icons) { }

    public static void SetupNewStatsIcons(List<IconData> icons) { }

    public static void SetupStatsAndSkillsIcons(List<IconData> icons) { }

    public static void SetupSurvivalAlchemyIcons(List<IconData> icons) { }

    public static void SetupSystemIcons(List<IconData> icons) { }

    public static void SetupSkillIcons(List<IconData> icons) { }

    public static void SetupMiscIcons(List<IconData> icons) { }
}
