/*
 * Flag set of job window sections; each per-job member is a union of the four base bits.
 */
namespace Shared.Data.DataModels;

[Flags]
public enum UiJobControls
{
    None = 0,
    Recipes = 1 << 0,
    WorkQueue = 1 << 1,
    Furniture = 1 << 2,
    Shop = 1 << 3,
    /// <summary>
    /// Recipes|Furniture|WorkQueue = 1|4|2 = 7. Members with the same number are one enum value, so
    /// ToString may print any of their names.
    /// </summary>
    BlacksmithControls = Recipes | Furniture | WorkQueue,
    LumberjackControls = Recipes | WorkQueue,
    MinerControls = Recipes | WorkQueue,
    FarmsteadControls = Recipes | WorkQueue,
    LeatherworkerControls = Recipes | Furniture | WorkQueue,
    CarpenterControls = Recipes | Furniture | WorkQueue,
    BakeryControls = Recipes | Furniture | WorkQueue,
    MerchantControls = Shop,
    DiggerControls = Recipes | WorkQueue,
    PhilosopherControls = Recipes | WorkQueue,
    PotteryControls = Recipes | Furniture | WorkQueue,
    /// <summary>
    /// Furniture alone, which is 4.
    /// </summary>
    SculptorControls = Furniture,
    // The same sections under the names the job window asks for them by.
    HasRecipes = Recipes,
    WorkOrders = WorkQueue,
    HasShop = Shop,
}
