/*
 * Implemented by anything that can report whether it is on.
 */
namespace ObteRa.Models.WorkOrders
{
    public interface IFuelSource
    {
        public bool IsOn();
    }
}
