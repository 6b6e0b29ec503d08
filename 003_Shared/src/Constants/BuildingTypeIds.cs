/*
 * Collects the string ids of building types as constants, so code compares against one shared
 * spelling. The values are lowercase and mostly snake_case, but they don't always follow the
 * member names: Lumberyard is "lumber_yard" while WaterMill is "watermill". So an id can't be
 * derived from its member name.
 */
namespace Shared.Constants;

public class BuildingTypeIds
{
    /// <summary>
    /// "Invalid" is capitalised and isn't a building name, so under ordinal comparison it equals
    /// none of the other ids.
    /// </summary>
    public const string Null = "Invalid";
    public const string Altar = "altar";
    public const string Bakery = "bakery";
    public const string Barracks = "barracks";
    public const string BathHouse = "bathhouse";
    public const string Blacksmith = "blacksmith";
    public const string BrickOven = "brick_oven";
    public const string Carpenter = "carpenter";
    public const string ClayPit = "claypit";
    public const string ConcreteMixer = "concrete_mixer";
    public const string Farmstead = "farmstead";
    public const string FilmStudio = "film_studio";
    public const string FoodStorage = "food_storage";
    public const string GeneralStore = "general_store";
    public const string Leatherworker = "leatherworker";
    public const string LogisticsTent = "logistics_tent";
    public const string Lumberyard = "lumber_yard";
    public const string Market = "market";
    public const string MaterialStorage = "material_storage";
    public const string PlayerHouse = "player_house";
    public const string Pottery = "pottery";
    public const string Quarry = "quarry";
    public const string Sculptor = "sculptor";
    public const string Tavern = "tavern";
    public const string Temple = "temple";
    public const string TradingPost = "trading_post";
    public const string University = "university";
    public const string WaterMill = "watermill";
    public const string TownCore = "town_core";
    public const string ManualMill = "manual_mill";
    public const string Dolium = "dolium";
    public const string Beehive = "beehive";
    public const string Insula = "insula";
    public const string Well = "well";
}
