namespace BehaviorMachine;

/// <summary>
/// What a transition waits for: evaluated every tick while its state is active, it holds once
/// the tree inside it succeeds (or, inverted, fails). A tree still running does not hold yet.
/// </summary>
public interface IBaseCondition
{
    bool Evaluate(BTUpdateContext context, Blackboard blackboard);

    void Reset();
}

public class TreeCondition(BehaviorTree tree, bool invert = false) : IBaseCondition
{
    public bool Evaluate(BTUpdateContext context, Blackboard blackboard)
    {
        Node.Status status = tree.Tick(context, blackboard, []);
        return status != Node.Status.InProgress && (status == Node.Status.Success) != invert;
    }

    public void Reset() => tree.Reset();
}

/// <summary>
/// Holds when both hold; the second is only evaluated while the first holds.
/// </summary>
public class AndCondition(IBaseCondition first, IBaseCondition second) : IBaseCondition
{
    public bool Evaluate(BTUpdateContext context, Blackboard blackboard)
    {
        if (first.Evaluate(context, blackboard))
        {
            return second.Evaluate(context, blackboard);
        }

        second.Reset();
        return false;
    }

    public void Reset()
    {
        first.Reset();
        second.Reset();
    }
}

/// <summary>
/// Builds conditions from nodes.
/// </summary>
public static class ConditionHelper
{
    public static IBaseCondition Leaf(Node node) => new TreeCondition(new BehaviorTree(node));

    public static IBaseCondition InvertLeaf(Node node) => new TreeCondition(new BehaviorTree(node), true);

    /// <summary>
    /// Holds when the nodes succeed one after the other, each checked again on every tick, so an
    /// earlier one that stops holding starts the whole sequence over.
    /// </summary>
    public static IBaseCondition Sequence(params Node[] nodes) => Composite(new ReactiveSequence(), nodes);

    /// <summary>
    /// As Sequence, but a node that succeeded is not checked again (as a Sequence node does);
    /// inverted, it holds when the sequence fails.
    /// </summary>
    public static IBaseCondition MemSequence(params Node[] nodes) => MemSequence(nodes, false);

    public static IBaseCondition MemSequence(Node[] nodes, bool invert) => Composite(new Sequence(), nodes, invert);

    public static IBaseCondition Selector(params Node[] nodes) => Composite(new Selector(), nodes);

    public static IBaseCondition Tree(BehaviorTree tree) => new TreeCondition(tree);

    private static IBaseCondition Composite(CompositeNode composite, Node[] nodes, bool invert = false)
    {
        composite.Children.AddRange(nodes);
        return new TreeCondition(new BehaviorTree(composite), invert);
    }
}

public static class BTHelper
{
    public static Node InvertLeaf(Node node) => node.InvertLeaf();
}
