/*
 * States of a work order: ok, executing, or one of five problem states.
 */
namespace ObteRa.Models.WorkOrders
{
    public enum WorkOrderStatus
    {
        Ok,
        MissingFuel,
        MissingWater,
        OutputIsFull,
        MissingIngredients,
        Error_Developer,
        Executing,
    }
}
