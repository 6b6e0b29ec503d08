using Shared.Entity;

namespace BehaviorMachine;

/// <summary>
/// What a node of a behaviour tree, or a condition, is ticked with: the time step, the entity
/// whose machine runs, the machine, and the state whose tree or transition is being ticked.
/// </summary>
public class BTUpdateContext
{
    public float deltaTime;
    public EntityWrapper Entity = null!;
    public Machine Machine = null!;
    public State? State;
}

/// <summary>
/// The context of a machine that runs on an entity of the server: the entity system it stands in,
/// and the machine ticked once more with it.
/// </summary>
public class EntityBTUpdateContext : BTUpdateContext
{
    public EntitySystem System => Entity.System;

    public void Update(Machine machine) => machine.Update(this);
}

/// <summary>
/// One node of a behaviour tree. Each tick it answers Success, Failure or InProgress (Running);
/// a node that keeps state between ticks clears it in Reset, which its tree calls before it runs
/// the node again after the node finished. A node is a condition too: it holds when it succeeds,
/// and starts over once it finished.
/// </summary>
public abstract class Node : IBaseCondition
{
    public enum Status
    {
        Success,
        Failure,
        InProgress,
        Running = InProgress,
    }

    public abstract Status Update(BTUpdateContext context, Blackboard blackboard, object[] args);

    public virtual void Reset()
    {
    }

    /// <summary>
    /// A condition that holds when this node succeeds.
    /// </summary>
    public IBaseCondition Leaf() => ConditionHelper.Leaf(this);

    /// <summary>
    /// A node (and condition) that succeeds when this node fails.
    /// </summary>
    public Node InvertLeaf() => new Inverter(this);

    public bool Evaluate(BTUpdateContext context, Blackboard blackboard)
    {
        Status status = Update(context, blackboard, []);
        if (status != Status.InProgress)
        {
            Reset();
        }

        return status == Status.Success;
    }
}

/// <summary>
/// A node made of child nodes, added in order by a BTBuilder.
/// </summary>
public abstract class CompositeNode : Node
{
    public readonly List<Node> Children = new();

    public override void Reset()
    {
        foreach (Node child in Children)
        {
            child.Reset();
        }
    }
}

/// <summary>
/// Runs its children one after the other, each until it finishes; fails with the first that
/// fails and succeeds when the last succeeds. A child still running is resumed on the next tick.
/// </summary>
public class Sequence : CompositeNode
{
    private int _current;

    public override Status Update(BTUpdateContext context, Blackboard blackboard, object[] args)
    {
        while (_current < Children.Count)
        {
            Status status = Children[_current].Update(context, blackboard, args);
            if (status != Status.Success)
            {
                return status;
            }

            _current++;
        }

        return Status.Success;
    }

    public override void Reset()
    {
        _current = 0;
        base.Reset();
    }
}

/// <summary>
/// As Sequence, but a failing child does not stop it: every child runs in turn, and it succeeds
/// once all have finished.
/// </summary>
public class SequenceAll : CompositeNode
{
    private int _current;

    public override Status Update(BTUpdateContext context, Blackboard blackboard, object[] args)
    {
        while (_current < Children.Count)
        {
            if (Children[_current].Update(context, blackboard, args) == Status.InProgress)
            {
                return Status.InProgress;
            }

            _current++;
        }

        return Status.Success;
    }

    public override void Reset()
    {
        _current = 0;
        base.Reset();
    }
}

/// <summary>
/// Tries its children in order until one succeeds; fails when all have failed.
/// </summary>
public class Selector : CompositeNode
{
    private int _current;

    public override Status Update(BTUpdateContext context, Blackboard blackboard, object[] args)
    {
        while (_current < Children.Count)
        {
            Status status = Children[_current].Update(context, blackboard, args);
            if (status != Status.Failure)
            {
                return status;
            }

            _current++;
        }

        return Status.Failure;
    }

    public override void Reset()
    {
        _current = 0;
        base.Reset();
    }
}

/// <summary>
/// Ticks all its unfinished children every tick. With requireAll it succeeds when every child has
/// succeeded and fails as soon as one fails; without, it succeeds as soon as one succeeds and fails
/// only when all have failed.
/// </summary>
public class ParallelSequence(bool requireAll = true) : CompositeNode
{
    private Status[] _finished = [];

    public override Status Update(BTUpdateContext context, Blackboard blackboard, object[] args)
    {
        if (_finished.Length != Children.Count)
        {
            _finished = Enumerable.Repeat(Status.InProgress, Children.Count).ToArray();
        }

        int succeeded = 0, failed = 0;
        for (int i = 0; i < Children.Count; i++)
        {
            if (_finished[i] == Status.InProgress)
            {
                _finished[i] = Children[i].Update(context, blackboard, args);
            }

            if (_finished[i] == Status.Success) succeeded++;
            if (_finished[i] == Status.Failure) failed++;
        }

        if (requireAll)
        {
            return failed > 0 ? Status.Failure : succeeded == Children.Count ? Status.Success : Status.InProgress;
        }

        return succeeded > 0 ? Status.Success : failed == Children.Count ? Status.Failure : Status.InProgress;
    }

    public override void Reset()
    {
        Array.Fill(_finished, Status.InProgress);
        base.Reset();
    }
}

/// <summary>
/// A sequence that checks again from its first child on every tick, so each child must keep
/// holding until the last one succeeds (a child keeps its own progress, as a Wait its time).
/// Conditions are built on it.
/// </summary>
internal class ReactiveSequence : CompositeNode
{
    public override Status Update(BTUpdateContext context, Blackboard blackboard, object[] args)
    {
        foreach (Node child in Children)
        {
            Status status = child.Update(context, blackboard, args);
            if (status != Status.Success)
            {
                return status;
            }
        }

        return Status.Success;
    }
}

/// <summary>
/// A tree of nodes with the status of its last tick. Once its root has finished, the next tick
/// starts it over.
/// </summary>
public class BehaviorTree(Node root)
{
    public readonly Node Root = root;
    public Node.Status LastStatus = Node.Status.InProgress;
    public bool HasRun;

    public bool Succeeded => HasRun && LastStatus == Node.Status.Success;
    public bool Failed => HasRun && LastStatus == Node.Status.Failure;
    public bool Terminated => HasRun && LastStatus != Node.Status.InProgress;

    public Node.Status Tick(BTUpdateContext context, Blackboard blackboard, object[] args)
    {
        if (Terminated)
        {
            Root.Reset();
        }

        LastStatus = Root.Update(context, blackboard, args);
        HasRun = true;
        return LastStatus;
    }

    public void Reset()
    {
        Root.Reset();
        LastStatus = Node.Status.InProgress;
        HasRun = false;
    }
}

/// <summary>
/// Builds a behaviour tree: Composite opens a node that the following Leaf and Composite calls go
/// into, until its End.
/// </summary>
public class BTBuilder
{
    private readonly Stack<CompositeNode> _open = new();
    private Node? _root;

    public BTBuilder Leaf(Node node)
    {
        Add(node);
        return this;
    }

    public BTBuilder Composite(CompositeNode node)
    {
        Add(node);
        _open.Push(node);
        return this;
    }

    /// <summary>
    /// A leaf that succeeds when the node fails, and fails when it succeeds.
    /// </summary>
    public BTBuilder InvertLeaf(Node node) => Leaf(new Inverter(node));

    /// <summary>
    /// The root of a tree built apart, as a node of this one.
    /// </summary>
    public BTBuilder SubTree(BehaviorTree tree) => Leaf(tree.Root);

    public BTBuilder End()
    {
        _open.Pop();
        return this;
    }

    public BehaviorTree Build()
    {
        var tree = new BehaviorTree(_root ?? new Success());
        _root = null;
        _open.Clear();
        BTBuilderPool.Return(this);
        return tree;
    }

    private void Add(Node node)
    {
        if (_open.TryPeek(out CompositeNode? parent))
        {
            parent.Children.Add(node);
        }
        else if (_root == null)
        {
            _root = node;
        }
        else
        {
            throw new InvalidOperationException("A behaviour tree has one root; open a composite for several nodes.");
        }
    }
}

/// <summary>
/// Builders to reuse; a builder goes back to the pool when it builds its tree.
/// </summary>
public static class BTBuilderPool
{
    private static readonly Stack<BTBuilder> Pool = new();

    public static BTBuilder Get()
    {
        lock (Pool)
        {
            return Pool.Count > 0 ? Pool.Pop() : new BTBuilder();
        }
    }

    internal static void Return(BTBuilder builder)
    {
        lock (Pool)
        {
            Pool.Push(builder);
        }
    }
}

/// <summary>
/// What the nodes of one machine share, by key.
/// </summary>
public class Blackboard
{
    private readonly Dictionary<string, object?> _values = new();

    public void SetValue<T>(string key, T value) => _values[key] = value;

    public void Clear() => _values.Clear();

    public T GetValue<T>(string key) => _values.TryGetValue(key, out object? value) && value is T typed ? typed : default!;

    public bool TryGetValue<T>(string key, out T value)
    {
        if (_values.TryGetValue(key, out object? stored) && stored is T typed)
        {
            value = typed;
            return true;
        }

        value = default!;
        return false;
    }
}

/// <summary>
/// A value a node reads either as given or from the blackboard under a key.
/// </summary>
public readonly struct BBVar<T>
{
    private readonly T _value;
    private readonly string? _key;

    private BBVar(T value, string? key)
    {
        _value = value;
        _key = key;
    }

    public static implicit operator BBVar<T>(T value) => new(value, null);

    public static implicit operator BBVar<T>(string key) => new(default!, key);

    public T Get(Blackboard blackboard) => _key == null ? _value : blackboard.GetValue<T>(_key);
}
