/*
 * Shows a citizen's hunger as a food-icon progress bar whose fill is the inverse of hunger, with a
 * tooltip naming the hunger level. A hunger value is mapped to one of four statuses. Each status
 * other than WellFed maps to a title string id and a description string id.
 */
using Calratec.CandideUI.Containers;
using Calratec.Graphics;
using Shared.Text;

namespace Calratec.CandideUI.Components.Displays;

public class CitizenHungerDisplay : ProgressBarIconDisplay
{
    public enum CitizenHungerStatus
    {
        WellFed,
        Peckish,
        Hungry,
        Starving,
    }
    
    public static string GetHungerTitle(CitizenHungerStatus status)
    {
        return status switch
        {
            CitizenHungerStatus.Peckish => "Citizens_CurrentHunger_Peckish",
            CitizenHungerStatus.Hungry => "Citizens_CurrentHunger_Hungry",
            CitizenHungerStatus.Starving => "Citizens_CurrentHunger_Starving",
            _ => string.Empty
        };
    }
    
    public static string GetHungerDescription(CitizenHungerStatus status)
    {
        return status switch
        {
            CitizenHungerStatus.Peckish => "Citizens_CurrentHunger_Peckish_Description",
            CitizenHungerStatus.Hungry => "Citizens_CurrentHunger_Hungry_Description",
            CitizenHungerStatus.Starving => "Citizens_CurrentHunger_Starving_Description",
            _ => string.Empty
        };
    }

    public CitizenHungerDisplay()
    {
        Icon = "food";
    }

    /// <summary>
    /// Thresholds are checked from the top: 0.5 and above is Starving, 0.2 up to 0.5 is Hungry,
    /// above 0 is Peckish, and 0 or any negative value is WellFed. For example, 0.3 gives Hungry,
    /// and exactly 0.2 also gives Hungry.
    /// </summary>
    public static CitizenHungerStatus GetHungerStatus(float currentHunger)
    {
        if(currentHunger >= 0.5f)
        {
            return CitizenHungerStatus.Starving;
        }
        if(currentHunger >= 0.2f)
        {
            return CitizenHungerStatus.Hungry;
        }
        else if(currentHunger > 0f)
        {
            return CitizenHungerStatus.Peckish;
        }
        else
        {
            return CitizenHungerStatus.WellFed;
        }
    }
    
    public void UpdateHunger(float currentCitizenHunger)
    {
        // A hunger of 0.3 fills the bar to 0.7 and, being neither 0 nor at least 0.5, uses the
        // Normal style.
        ProgressBar.Progress = 1 - currentCitizenHunger;
        // The red style starts at the same 0.5 as Starving; exactly 0 uses the green style.
        ProgressBar.Style = currentCitizenHunger == 0 ? HorizontalProgressBarStyle.Green : currentCitizenHunger >= 0.5 ? HorizontalProgressBarStyle.Red : HorizontalProgressBarStyle.Normal;

        // The lambda captures this call's hunger value, so the tooltip reflects the last
        // UpdateHunger call. WellFed is handled first because the title and description lookups
        // return empty ids for it.
        GetTooltipContent = () =>
            {
                CitizenHungerStatus status = GetHungerStatus(currentCitizenHunger);
                
                if(status == CitizenHungerStatus.WellFed)
                {
                    return new[] { new CandideTextLabel () { StringId = "Citizens_CurrentHunger_WellFed", TextColor = StyleHelper.TextYellowColor}};
                }
                
                return new CandideUiElement[] { 
                    new CandideTextLabel()
                    { 
                        StringId = GetHungerTitle(status),
                        TextColor = StyleHelper.TextYellowColor
                    },
                    new CandideTextLabel()
                    {
                        StringId = GetHungerDescription(status),
                        Wrap = true,
                    }
                };
            };
    }
}
