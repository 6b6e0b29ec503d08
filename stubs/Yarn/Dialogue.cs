// Stand-in for the Yarn dialogue runtime, which no package registry serves: the Dialogue runs a
// Program node by node. It stops at each line and command until Continue is called (a handler may
// call it at once), and at each set of options until one is chosen with SetSelectedOption.
using System.Diagnostics.CodeAnalysis;
using System.Text.RegularExpressions;

namespace Yarn;

public partial class Dialogue
{
    private readonly IVariableStorage _storage;
    private readonly Stack<(List<Statement> Block, int Next)> _frames = new();
    private Program? _program;
    private OptionsStatement? _waitingOptions;
    private bool _running;
    private bool _continueRequested;

    public Dialogue(IVariableStorage variableStorage)
    {
        _storage = variableStorage;
    }

    public Action<string>? LogDebugMessage { get; set; }
    /// <summary>
    /// Taken for the caller's sake: nothing here reads a variable, so no error is told.
    /// </summary>
    public Action<string>? LogErrorMessage { get; set; }
    public Action<Line>? LineHandler { get; set; }
    public Action<Command>? CommandHandler { get; set; }
    public Action<OptionSet>? OptionsHandler { get; set; }
    public Action<string>? NodeStartHandler { get; set; }
    public Action<string>? NodeCompleteHandler { get; set; }
    public Action? DialogueCompleteHandler { get; set; }
    /// <summary>
    /// Given the ids of every line and option of a node as it starts.
    /// </summary>
    public Action<IEnumerable<string>>? PrepareForLinesHandler { get; set; }

    /// <summary>
    /// The functions that scripts call, by name.
    /// </summary>
    public Library Library { get; } = new();

    /// <summary>
    /// Taken by the caller for ParseMarkup; the stand-in's markup does not depend on it.
    /// </summary>
    public string? LanguageCode { get; set; }

    /// <summary>
    /// The node being run, or null when none is.
    /// </summary>
    public string? CurrentNode { get; private set; }

    public bool IsActive => CurrentNode != null;

    public IEnumerable<string> NodeNames => _program?.Nodes.Keys.ToArray() ?? [];

    public void SetProgram(Program program)
    {
        Stop();
        _program = program;
    }

    public bool NodeExists(string nodeName) => _program?.Nodes.ContainsKey(nodeName) == true;

    /// <summary>
    /// Makes nodeName the node that the next Continue runs from its start.
    /// </summary>
    public void SetNode(string nodeName)
    {
        if (_program == null || !_program.Nodes.TryGetValue(nodeName, out List<Statement>? body))
        {
            throw new ArgumentException($"No node named '{nodeName}' in the program.", nameof(nodeName));
        }

        _frames.Clear();
        _frames.Push((body, 0));
        _waitingOptions = null;
        CurrentNode = nodeName;
        LogDebugMessage?.Invoke($"Running node {nodeName}");
        NodeStartHandler?.Invoke(nodeName);
        PrepareForLinesHandler?.Invoke(LineIds(body));
    }

    /// <summary>
    /// Ends the dialogue where it is, without calling any handler.
    /// </summary>
    public void Stop()
    {
        _frames.Clear();
        _waitingOptions = null;
        CurrentNode = null;
    }

    public void SetSelectedOption(int selectedOptionID)
    {
        if (_waitingOptions == null)
        {
            throw new InvalidOperationException("The dialogue is not waiting for an option to be chosen.");
        }

        if (selectedOptionID < 0 || selectedOptionID >= _waitingOptions.Options.Count)
        {
            throw new ArgumentOutOfRangeException(nameof(selectedOptionID), selectedOptionID, "No option has this id.");
        }

        _frames.Push((_waitingOptions.Options[selectedOptionID].Body, 0));
        _waitingOptions = null;
    }

    /// <summary>
    /// Runs until the next line, command or set of options, or the end of the dialogue. Called
    /// from inside a handler, it lets the run go on past what that handler was given.
    /// </summary>
    public void Continue()
    {
        if (_waitingOptions != null)
        {
            throw new InvalidOperationException("The dialogue is waiting for an option to be chosen.");
        }

        if (_running)
        {
            _continueRequested = true;
            return;
        }

        _running = true;
        try
        {
            while (CurrentNode != null && _waitingOptions == null && Step())
            {
            }
        }
        finally
        {
            _running = false;
            _continueRequested = false;
        }
    }

    /// <summary>
    /// Replaces each "{n}" in text with substitutions[n].
    /// </summary>
    public static string ExpandSubstitutions(string text, IList<string> substitutions)
    {
        for (int i = 0; i < substitutions.Count; i++)
        {
            text = text.Replace("{" + i + "}", substitutions[i]);
        }

        return text;
    }

    /// <summary>
    /// Finds the speaker's name that a line starts with ("Name: text"), as a "character"
    /// attribute with a "name" property over "Name: ". Other text, brackets included, is kept as
    /// it is: the game marks up its own text.
    /// </summary>
    public MarkupParseResult ParseMarkup(string line)
    {
        Match speaker = SpeakerRegex().Match(line);
        if (!speaker.Success)
        {
            return new MarkupParseResult(line, []);
        }

        var properties = new Dictionary<string, string> { ["name"] = speaker.Groups[1].Value.Trim() };
        return new MarkupParseResult(line, [new MarkupAttribute("character", 0, speaker.Length, properties)]);
    }

    /// <summary>
    /// Runs one statement; false when the run stops there for the caller.
    /// </summary>
    private bool Step()
    {
        if (_frames.Count == 0)
        {
            string node = CurrentNode!;
            CurrentNode = null;
            NodeCompleteHandler?.Invoke(node);
            DialogueCompleteHandler?.Invoke();
            return false;
        }

        (List<Statement> block, int next) = _frames.Pop();
        if (next >= block.Count)
        {
            return true;
        }

        _frames.Push((block, next + 1));
        switch (block[next])
        {
            case LineStatement line:
                LineHandler?.Invoke(ToLine(line));
                return Resume();
            case CommandStatement command:
                string text = ExpandSubstitutions(command.Template, Evaluate(command.Expressions));
                CommandHandler?.Invoke(new Command(text));
                return Resume();
            case SetStatement set:
                Store(set.Variable, set.Value.Evaluate(this));
                return true;
            case IfStatement conditional:
                foreach ((Expression? condition, List<Statement> body) in conditional.Branches)
                {
                    if (condition == null || Expression.ToBool(condition.Evaluate(this)))
                    {
                        _frames.Push((body, 0));
                        break;
                    }
                }

                return true;
            case OptionsStatement options:
                _waitingOptions = options;
                OptionsHandler?.Invoke(new OptionSet(options.Options.Select((o, i) =>
                    new Option(ToLine(o.Line), i, o.Condition == null || Expression.ToBool(o.Condition.Evaluate(this)))).ToArray()));
                return false;
            case JumpStatement jump:
                string target = Expression.ToText(jump.Target.Evaluate(this));
                NodeCompleteHandler?.Invoke(CurrentNode!);
                SetNode(target);
                return true;
            default:
                _frames.Clear();
                return true;
        }
    }

    /// <summary>
    /// After handing out a line or command: go on only if a handler asked to.
    /// </summary>
    private bool Resume()
    {
        bool requested = _continueRequested;
        _continueRequested = false;
        return requested;
    }

    private Line ToLine(LineStatement line) => new(line.Id, Evaluate(line.Expressions));

    private string[] Evaluate(Expression[] expressions) =>
        expressions.Select(e => Expression.ToText(e.Evaluate(this))).ToArray();

    private void Store(string name, object? value)
    {
        switch (value)
        {
            case bool b:
                _storage.SetValue(name, b);
                break;
            case string s:
                _storage.SetValue(name, s);
                break;
            default:
                _storage.SetValue(name, Expression.ToNumber(value));
                break;
        }
    }

    private static IEnumerable<string> LineIds(List<Statement> block) => block.SelectMany(statement => statement switch
    {
        LineStatement line => new[] { line.Id },
        IfStatement conditional => conditional.Branches.SelectMany(b => LineIds(b.Body)),
        OptionsStatement options => options.Options.SelectMany(o => LineIds(o.Body).Prepend(o.Line.Id)),
        _ => Enumerable.Empty<string>(),
    });

    [GeneratedRegex(@"^([^:\[\]{}<>]*[^:\[\]{}<>\s]):\s*")]
    private static partial Regex SpeakerRegex();
}

public sealed class Library
{
    private readonly Dictionary<string, Delegate> _functions = new();

    public void RegisterFunction(string name, Delegate implementation)
    {
        _functions[name] = implementation;
    }

    public void RegisterFunction<TResult>(string name, Func<TResult> implementation)
    {
        _functions[name] = implementation;
    }

    public bool FunctionExists(string name) => _functions.ContainsKey(name);

    public Delegate GetFunction(string name) =>
        _functions.TryGetValue(name, out Delegate? function)
            ? function
            : throw new InvalidOperationException($"No function named '{name}' is registered.");
}

/// <summary>
/// Where the dialogue keeps the variables that a program's &lt;&lt;set&gt;&gt; gives a value.
/// </summary>
public interface IVariableStorage
{
    void SetValue(string variableName, string stringValue);

    void SetValue(string variableName, float floatValue);

    void SetValue(string variableName, bool boolValue);
}

/// <summary>
/// A line to show: its id (the key of its text in the program's LineTexts) and the values of its
/// inline expressions, for ExpandSubstitutions.
/// </summary>
public readonly struct Line(string id, string[] substitutions)
{
    public string ID { get; } = id;
    public string[] Substitutions { get; } = substitutions;
}

public readonly struct Command(string text)
{
    /// <summary>
    /// What stands between &lt;&lt; and &gt;&gt;, inline expressions filled in.
    /// </summary>
    public string Text { get; } = text;
}

public readonly struct OptionSet(Option[] options)
{
    public Option[] Options { get; } = options;
}

public readonly struct Option(Line line, int id, bool isAvailable)
{
    public Line Line { get; } = line;
    /// <summary>
    /// The option's place in its set, as SetSelectedOption takes it.
    /// </summary>
    public int ID { get; } = id;
    /// <summary>
    /// False when the option's &lt;&lt;if&gt;&gt; condition does not hold.
    /// </summary>
    public bool IsAvailable { get; } = isAvailable;
}

public sealed class MarkupParseResult(string text, IReadOnlyList<MarkupAttribute> attributes)
{
    public string Text { get; } = text;
    public IReadOnlyList<MarkupAttribute> Attributes { get; } = attributes;

    public bool TryGetAttributeWithName(string name, [MaybeNullWhen(false)] out MarkupAttribute attribute)
    {
        attribute = Attributes.FirstOrDefault(a => a.Name == name);
        return attribute != null;
    }

    /// <summary>
    /// The text without the attribute's range; attributes after it move back.
    /// </summary>
    public MarkupParseResult DeleteRange(MarkupAttribute attribute) => new(
        Text.Remove(attribute.Position, attribute.Length),
        Attributes.Where(a => a != attribute)
            .Select(a => a.Position >= attribute.Position + attribute.Length ? a with { Position = a.Position - attribute.Length } : a)
            .ToArray());
}

public sealed record MarkupAttribute(string Name, int Position, int Length, IReadOnlyDictionary<string, string> Properties);
