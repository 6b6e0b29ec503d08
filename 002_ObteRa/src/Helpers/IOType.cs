/*
 * Two-valued flag that tells input from output.
 */
namespace ObteRa.Helpers
{
    public enum IOType
    {
        Input,
        Output,
    }
}
