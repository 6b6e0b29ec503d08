namespace Shared;

public static class ToolHelper
{
    /// <summary>
    /// The number of items that the basic tool and material quests ask for.
    /// </summary>
    public const int BaseLevelNumber = 10;
}
