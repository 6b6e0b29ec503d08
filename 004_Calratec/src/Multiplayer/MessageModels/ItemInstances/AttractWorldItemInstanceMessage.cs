/*
 * Declares a message class with no fields, so it carries no data.
 */
namespace ObteRa.MessageModels.ItemInstances;

public class AttractWorldItemInstanceMessage
{
}
