// Stand-in for the Yarn dialogue runtime, which no package registry serves: the Dialogue runs a
// Program node by node. It stops at each line until Continue is called (a handler may call it at
// once), and ends the dialogue at the end of its node.
using System.Diagnostics.CodeAnalysis;
using System.Text.RegularExpressions;

namespace Yarn;

public partial class Dialogue
{
    private Program? _program;
    private string[] _lines = [];
    private int _nextLine;
    private bool _running;
    private bool _continueRequested;

    /// <summary>
    /// Takes the storage of the script's variables; no program here sets one.
    /// </summary>
    public Dialogue(IVariableStorage variableStorage)
    {
    }

    public Action<string>? LogDebugMessage { get; set; }
    /// <summary>
    /// Taken for the caller's sake: nothing here reads a variable, so no error is told.
    /// </summary>
    public Action<string>? LogErrorMessage { get; set; }
    public Action<Line>? LineHandler { get; set; }
    /// <summary>
    /// Taken for the caller's sake: the programs here hold no commands.
    /// </summary>
    public Action<Command>? CommandHandler { get; set; }
    /// <summary>
    /// Taken for the caller's sake: the programs here offer no options.
    /// </summary>
    public Action<OptionSet>? OptionsHandler { get; set; }
    public Action<string>? NodeStartHandler { get; set; }
    public Action<string>? NodeCompleteHandler { get; set; }
    public Action? DialogueCompleteHandler { get; set; }
    /// <summary>
    /// Given the ids of every line of a node as it starts.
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
        if (_program == null || !_program.Nodes.TryGetValue(nodeName, out string[]? lines))
        {
            throw new ArgumentException($"No node named '{nodeName}' in the program.", nameof(nodeName));
        }

        _lines = lines;
        _nextLine = 0;
        CurrentNode = nodeName;
        LogDebugMessage?.Invoke($"Running node {nodeName}");
        NodeStartHandler?.Invoke(nodeName);
        PrepareForLinesHandler?.Invoke(lines);
    }

    /// <summary>
    /// Ends the dialogue where it is, without calling any handler.
    /// </summary>
    public void Stop()
    {
        CurrentNode = null;
    }

    /// <summary>
    /// The programs here offer no options, so the dialogue never waits for one.
    /// </summary>
    public void SetSelectedOption(int selectedOptionID)
    {
        throw new InvalidOperationException("The dialogue is not waiting for an option to be chosen.");
    }

    /// <summary>
    /// Runs to the next line, or to the end of the node, which ends the dialogue. Called from
    /// inside a handler, it lets the run go on past the line that handler was given.
    /// </summary>
    public void Continue()
    {
        if (_running)
        {
            _continueRequested = true;
            return;
        }

        _running = true;
        try
        {
            while (CurrentNode != null)
            {
                if (_nextLine >= _lines.Length)
                {
                    string node = CurrentNode;
                    CurrentNode = null;
                    NodeCompleteHandler?.Invoke(node);
                    DialogueCompleteHandler?.Invoke();
                    break;
                }

                _continueRequested = false;
                LineHandler?.Invoke(new Line(_lines[_nextLine++], []));
                if (!_continueRequested)
                {
                    break;
                }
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
/// Where the dialogue keeps the variables that a program sets; the programs here set none.
/// </summary>
public interface IVariableStorage
{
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
