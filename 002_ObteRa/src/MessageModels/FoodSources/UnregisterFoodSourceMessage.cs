/*
 * Carries a single id for the food source to unregister.
 */
namespace ObteRa.MessageModels.FoodSources;

public class UnregisterFoodSourceMessage
{
	public Guid Id;
}
