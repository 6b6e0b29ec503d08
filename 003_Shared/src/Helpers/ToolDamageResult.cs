namespace Shared.Helpers;

/// <summary>
/// Outcome of applying damage with a tool to something that may need one.
/// </summary>
public struct ToolDamageResult
{
    public enum ToolDamageOutcome
    {
        Ok = 0,
        MissingTool = 1,
        UsedTool = 2,
        BlockedAttackType = 3,
        // The same values under the names that the client uses.
        Success = UsedTool,
        NotHoldingTool = MissingTool
    }

    public ToolDamageOutcome Outcome;
}
