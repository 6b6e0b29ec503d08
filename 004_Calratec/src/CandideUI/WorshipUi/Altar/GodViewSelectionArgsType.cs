/*
 * Two selection kinds, Overview or WorldQuest; Overview, being zero, is the default.
 */
namespace Calratec.CandideUI.WorshipUi.Altar;

public enum GodViewSelectionArgsType
{
    Overview,
    WorldQuest
}
