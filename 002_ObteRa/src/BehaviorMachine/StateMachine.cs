namespace BehaviorMachine;

/// <summary>
/// A move from one state to another, taken when its condition holds. Its OnTransitionBT, if any,
/// runs to its end before the new state is entered.
/// </summary>
public class Transition
{
    public State From = null!;
    public State To = null!;
    public IBaseCondition? Condition;
    public BehaviorTree? OnTransitionBT;
}

/// <summary>
/// A list of transitions kept by reference, as a state's whitelist.
/// </summary>
public class TransitionList
{
    private readonly List<Transition> _transitions = new();

    public void SetCapacity(int capacity) => _transitions.Capacity = Math.Max(capacity, _transitions.Count);

    public void Add(ref Transition transition) => _transitions.Add(transition);

    public bool Contains(Transition transition) => _transitions.Contains(transition);
}

/// <summary>
/// A state of a hierarchical state machine: a branch, with child states, or a leaf. While it is
/// active its transitions are checked, and its UpdateBehaviorTree ticks; its EnterBehaviorTree runs
/// when it is entered and its ExitBehaviorTree when it is left. A branch that is entered goes into
/// the child of the first start-child transition whose condition holds, else into its first child.
/// A state that is not interruptible lets only its whitelisted transitions be taken, its own or
/// those of the states above it.
/// </summary>
public class State(string name, State? parent, int transitionCapacity, int startChildTransitionCapacity)
{
    public readonly string Name = name;
    public readonly State? Parent = parent;
    public readonly List<State> Children = new();
    public BehaviorTree? EnterBehaviorTree;
    public BehaviorTree? UpdateBehaviorTree;
    public BehaviorTree? ExitBehaviorTree;
    public bool IsInterruptible = true;
    public readonly TransitionList WhiteListedTransitions = new();

    internal Transition[] Transitions = new Transition[transitionCapacity];
    internal int TransitionCount;
    internal Transition[] StartChildTransitions = new Transition[startChildTransitionCapacity];
    internal int StartChildTransitionCount;

    /// <summary>
    /// The names from the root down to this state, as "base/aggro/chase".
    /// </summary>
    public string Path => Parent == null ? Name : Parent.Path + "/" + Name;

    public ref Transition AddTransition(State to) => ref Add(ref Transitions, ref TransitionCount, to);

    /// <summary>
    /// A way into one of this branch's children when it is entered.
    /// </summary>
    public ref Transition AddStartChildTransition(State child) => ref Add(ref StartChildTransitions, ref StartChildTransitionCount, child);

    private ref Transition Add(ref Transition[] transitions, ref int count, State to)
    {
        if (count == transitions.Length)
        {
            Array.Resize(ref transitions, Math.Max(1, count * 2));
        }

        transitions[count] = new Transition { From = this, To = to };
        return ref transitions[count++];
    }
}

/// <summary>
/// Builds the state tree: Branch opens a state that the following Branch and Leaf calls go into,
/// until its End. The numbers give how many transitions and start-child transitions the state
/// takes, for the arrays its transitions are kept in.
/// </summary>
public class SMBuilder
{
    private readonly Stack<State> _open = new();
    private State? _root;

    public SMBuilder Branch(string name, out State state, int transitionCapacity = 1, int startChildTransitionCapacity = 1)
    {
        state = Add(name, transitionCapacity, startChildTransitionCapacity);
        _open.Push(state);
        return this;
    }

    public SMBuilder Leaf(string name, out State state, int transitionCapacity = 1, int startChildTransitionCapacity = 0)
    {
        state = Add(name, transitionCapacity, startChildTransitionCapacity);
        return this;
    }

    public SMBuilder End()
    {
        _open.Pop();
        return this;
    }

    public StateMachine Build() => new(_root ?? throw new InvalidOperationException("A state machine needs a state."));

    private State Add(string name, int transitionCapacity, int startChildTransitionCapacity)
    {
        _open.TryPeek(out State? parent);
        if (parent == null && _root != null)
        {
            throw new InvalidOperationException("A state machine has one root state.");
        }

        var state = new State(name, parent, transitionCapacity, startChildTransitionCapacity);
        parent?.Children.Add(state);
        _root ??= state;
        return state;
    }
}

/// <summary>
/// Runs a state tree: each tick it checks the transitions of the active states, from the root
/// down, and takes the first whose condition holds; if none, it ticks their update trees.
/// </summary>
public class StateMachine(State root)
{
    public readonly State Root = root;
    private readonly List<State> _active = new();
    private Transition? _transitioning;
    private BehaviorTree? _pendingEnterTree;

    /// <summary>
    /// The deepest active state, a leaf; null before the first tick.
    /// </summary>
    public State? CurrentState => _active.Count > 0 ? _active[^1] : null;

    /// <summary>
    /// Raised with each state that is entered.
    /// </summary>
    public event Action<State>? StateEntered;

    public bool IsActive(State state) => _active.Contains(state);

    public void Update(BTUpdateContext context, Blackboard blackboard)
    {
        if (_active.Count == 0)
        {
            EnterFrom(Root, context, blackboard);
            return;
        }

        if (_transitioning != null)
        {
            context.State = _transitioning.From;
            if (_transitioning.OnTransitionBT!.Tick(context, blackboard, []) == Node.Status.InProgress)
            {
                return;
            }

            Take(_transitioning.To, context, blackboard);
            return;
        }

        if (_pendingEnterTree != null)
        {
            context.State = CurrentState;
            if (_pendingEnterTree.Tick(context, blackboard, []) == Node.Status.InProgress)
            {
                TryTransition(context, blackboard);
                return;
            }

            _pendingEnterTree = null;
        }

        // The active states' trees run before their ways out are checked, so a condition reads
        // what this tick's trees found (the aggro's target looked up before its loss is checked).
        foreach (State state in _active.ToArray())
        {
            context.State = state;
            state.UpdateBehaviorTree?.Tick(context, blackboard, []);
        }

        TryTransition(context, blackboard);
    }

    private bool TryTransition(BTUpdateContext context, Blackboard blackboard)
    {
        // A state that may not be interrupted lets through only its whitelisted transitions.
        State? locked = _active.LastOrDefault(s => !s.IsInterruptible);
        foreach (State state in _active.ToArray())
        {
            context.State = state;
            for (int i = 0; i < state.TransitionCount; i++)
            {
                Transition transition = state.Transitions[i];
                if (transition.Condition == null || (locked != null && !locked.WhiteListedTransitions.Contains(transition)))
                {
                    continue;
                }

                if (!transition.Condition.Evaluate(context, blackboard))
                {
                    continue;
                }

                if (transition.OnTransitionBT == null)
                {
                    Take(transition.To, context, blackboard);
                    return true;
                }

                transition.OnTransitionBT.Reset();
                _transitioning = transition;
                if (transition.OnTransitionBT.Tick(context, blackboard, []) != Node.Status.InProgress)
                {
                    Take(transition.To, context, blackboard);
                }

                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Leaves the active states that the target is not within (the target too, when it is
    /// active, so that it starts over), then enters it.
    /// </summary>
    private void Take(State to, BTUpdateContext context, Blackboard blackboard)
    {
        _transitioning = null;
        var targetPath = new List<State>();
        for (State? s = to; s != null; s = s.Parent)
        {
            targetPath.Insert(0, s);
        }

        int keep = 0;
        while (keep < _active.Count && keep < targetPath.Count - 1 && _active[keep] == targetPath[keep])
        {
            keep++;
        }

        Leave(keep, context, blackboard);
        for (int i = keep; i < targetPath.Count - 1; i++)
        {
            Enter(targetPath[i], context, blackboard);
        }

        EnterFrom(to, context, blackboard);
    }

    /// <summary>
    /// Leaves every active state (running its exit tree), so that the next update starts from the
    /// root again.
    /// </summary>
    public void Reset(BTUpdateContext context, Blackboard blackboard)
    {
        _transitioning = null;
        _pendingEnterTree = null;
        Leave(0, context, blackboard);
    }

    /// <summary>
    /// Leaves the active states from the deepest up to the one at index keep, running their exit
    /// trees. What a state's update tree set moving stops with it (a creature's bite that follows
    /// its chase holds still).
    /// </summary>
    private void Leave(int keep, BTUpdateContext context, Blackboard blackboard)
    {
        for (int i = _active.Count - 1; i >= keep; i--)
        {
            State leaving = _active[i];
            context.State = leaving;
            if (leaving.UpdateBehaviorTree != null)
            {
                EnemyUtil.Move(context.Entity, Vector2.Zero, 0f);
            }

            if (leaving.ExitBehaviorTree != null)
            {
                leaving.ExitBehaviorTree.Reset();
                leaving.ExitBehaviorTree.Tick(context, blackboard, []);
            }

            _active.RemoveAt(i);
        }
    }

    /// <summary>
    /// Enters the state, then goes down into its start children until a leaf.
    /// </summary>
    private void EnterFrom(State state, BTUpdateContext context, Blackboard blackboard)
    {
        while (true)
        {
            Enter(state, context, blackboard);
            if (state.Children.Count == 0)
            {
                return;
            }

            context.State = state;
            State next = state.Children[0];
            for (int i = 0; i < state.StartChildTransitionCount; i++)
            {
                Transition start = state.StartChildTransitions[i];
                start.Condition?.Reset();
                if (start.Condition != null && start.Condition.Evaluate(context, blackboard))
                {
                    next = start.To;
                    break;
                }
            }

            state = next;
        }
    }

    private void Enter(State state, BTUpdateContext context, Blackboard blackboard)
    {
        _active.Add(state);
        state.UpdateBehaviorTree?.Reset();
        for (int i = 0; i < state.TransitionCount; i++)
        {
            state.Transitions[i].Condition?.Reset();
        }

        StateEntered?.Invoke(state);
        if (state.EnterBehaviorTree == null)
        {
            return;
        }

        context.State = state;
        state.EnterBehaviorTree.Reset();
        if (state.EnterBehaviorTree.Tick(context, blackboard, []) == Node.Status.InProgress)
        {
            _pendingEnterTree = state.EnterBehaviorTree;
        }
    }
}

/// <summary>
/// The behaviour of one entity: its state machine and the blackboard its nodes share.
/// </summary>
public class Machine
{
    public StateMachine StateMachine = null!;
    public readonly Blackboard Blackboard = new();

    private BTUpdateContext? _lastContext;

    public bool IsCurrentState(State state) => StateMachine.IsActive(state);

    public void Update(BTUpdateContext context)
    {
        context.Machine = this;
        _lastContext = context;
        StateMachine.Update(context, Blackboard);
    }

    /// <summary>
    /// Starts over: the active states are left (their exit trees run, with the context of the
    /// last update) and the blackboard is emptied.
    /// </summary>
    public void Reset()
    {
        if (_lastContext != null)
        {
            StateMachine.Reset(_lastContext, Blackboard);
        }

        Blackboard.Clear();
    }
}
