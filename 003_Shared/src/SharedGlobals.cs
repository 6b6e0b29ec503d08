/*
 * Holds process-wide constants and a few mutable statics: tile geometry, the save folder name,
 * compile-time feature flags, two shared random generators, physics values, money limits and
 * inventory sizes. Fields such as IncId, ChineseVersion, PlayerDropItemVelocity and SupportsAvx2
 * are plain statics with no locking, so a write sets the value for every reader in the process.
 */
using Microsoft.Xna.Framework;

namespace Shared;

public static class SharedGlobals
{
    public static int IncId = 0;
    
    public const int TileSize = 16;

    /// <summary>
    /// Precomputed 1/16 = 0.0625 so world units convert to tiles by multiplying, e.g. 40 * 0.0625 =
    /// 2.5 tiles.
    /// </summary>
    public const float InverseTileSize = 1f / TileSize;
    
    public static readonly Point TileSizePoint = new Point(TileSize, TileSize);
    
    public static readonly Vector2 TileSize2 = new Vector2(TileSize, TileSize);

    public const string SaveFolderName = "Romestead\\EA";

    public const string TestingLanguageCode = "<testing>";
    
    #region Environmental pressure testing

    public static bool ChineseVersion = false;

    #endregion
    
    #region debug flags

    /// <summary>
    /// These flags are const, so branches on them are settled at compile time, and changing one
    /// needs a rebuild of every assembly that reads it.
    /// </summary>
    public const bool ShowcaseMode = false;
    public const bool DemoMode = false;
    public const bool Playtest = false;
    public const bool DisableSaving = false;
    public const bool Profile3 = false;
    public const bool DisableSteamRequirement = false;
    public const bool DisableAnalytics = false;
    public const bool RemoveLinkButtons = false;
    public const bool EnableLanHosting = false;
    public const bool AutomaticallyResetTutorial = false;
    public const bool AddExitWithoutSaveButton = false;

    public const bool BlockVolcano = false;
    public const bool AddTestClasses = false;

    #endregion

    public static readonly System.Random Random = new System.Random();
    public static readonly System.Random Random2 = new System.Random();

    public const int SteamAppId = 1805320;
    public const int LinkSteamAppId = 1805320;

    public const float Gravity = 320f;
    public static float PlayerDropItemVelocity = 135f;
    public const float WaterSurfaceHeight = -3f;
    
    public const int NormalPlacementRange = 5;

    public static bool SupportsAvx2 = false;


    /// <summary>
    /// Largest total: 1,073,741,822 top coins at 1,000,000 each plus 999,999 gives
    /// 1,073,741,822,999,999, which needs ulong. It is declared above the consts it uses, which is
    /// fine because consts have no initialization order.
    /// </summary>
    public static readonly ulong MaxMoney = (ulong)MaxMoney4StackAmount * Money4CoinValue + MaxMoneyOtherStackAmount;
    public const int MaxMoney4StackAmount = 1_073_741_822;
    public const int MaxMoneyOtherStackAmount = 999_999;
    public const int DefaultInventorySize = 36;
    public const int DefaultOutputInventorySize = 18;
    public const int DefaultStorageInventorySize = 24;

    /// <summary>
    /// Values are in the smallest unit and each type is worth 100 of the one before, so 1,234,567 =
    /// 1 * 1,000,000 + 23 * 10,000 + 45 * 100 + 67 * 1.
    /// </summary>
    public const int Money1CoinValue = 1;
    public const int Money2CoinValue = 100;
    public const int Money3CoinValue = 10000;
    public const int Money4CoinValue = 1000000;

    public const int MaxCoinTypes = 4;

    public const int MaxBagIncreasingFlagValue = 6;
    public const int MaxCitizenLoyaltyLevel = 4;
}
