/*
 * Holds one edge between two named animation states, with a predicate that allows it, an optional
 * blend name that is empty by default, and a flag for evaluating only on state change.
 */
namespace DorleZa.Shared.SpacSystem;

public class Transition(
    string from,
    string to,
    Func<bool> canTransitionFunc,
    string blend = "",
    bool evaluateOnStateChangeOnly = false)
{
    public readonly bool EvaluateOnStateChangeOnly = evaluateOnStateChangeOnly;
    public readonly string From = from;
    public readonly string To = to;
    public readonly Func<bool> CanTransitionFunc = canTransitionFunc;
    public readonly string Blend = blend;
}
