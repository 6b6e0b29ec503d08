namespace Calratec.CandideUI;

/// <summary>
/// Ids of the icons that the menus name in code.
/// </summary>
public static class Icons
{
    public const string Cog = "cog";
    public const string Save = "save";
    public const string Dice = "dice";
    public const string Qq = "qq";
    public const string Discord = "discord";
    public const string UiBugs = "ui_bugs";
    public const string UiFeedback = "ui_feedback";
    public const string ExitToMenu = "exit_to_menu";
    public const string CreditsScroll = "credits_scroll";
    public const string Arrow_Left = "arrow:left";
}
