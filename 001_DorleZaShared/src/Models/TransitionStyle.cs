/*
 * Transition kinds: Edge, Door and SeamlessEdge, valued 0, 1 and 2.
 */
namespace DorleZa.Shared.Models
{
    public enum TransitionStyle
    {
        Edge,
        Door,
        SeamlessEdge
    }
}
