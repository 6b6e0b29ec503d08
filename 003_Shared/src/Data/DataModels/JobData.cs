/*
 * Describes a job with male and female name keys; the extension methods pick one key by gender and
 * can translate it through GetTranslation.
 */
using Shared.Text;

namespace Shared.Data.DataModels;

public class JobData
{
    public required string Id;
    
    public required StringId MName;
    
    public required StringId FName;

    public UiJobControls UiJobControlFlags;
    
    public required int[] MaxLevelUpgradeSteps;
    
    public string? AssociatedGodId;
    
    public int WorshipPerLevel;
    
    public string? Icon;
    
    public bool PartOfCitizenGeneration;
}

public static class JobDataExtensions
{
    /// <summary>
    /// Both helpers make the same choice: isMale true takes MName and false takes FName, and
    /// GetName then translates that key.
    /// </summary>
    public static string GetName(this JobData jobData, bool isMale)
    {
        return (isMale ? jobData.MName : jobData.FName).GetTranslation();
    }
    
    public static StringId GetNameStringId(this JobData jobData, bool isMale)
    {
        return (isMale ? jobData.MName : jobData.FName);
    }
}
