// Stand-in for the Yarn dialogue runtime, which no package registry serves: the program that a
// Dialogue runs, its nodes' statements, and the text and tags of its lines by line id, for the
// project's localization to serve. No code of the game makes one: it loads its YarnProject through
// the content manager, which has no reader for it, and reads no Yarn script text itself.
namespace Yarn;

public sealed class Program
{
    internal readonly Dictionary<string, List<Statement>> Nodes = new();

    private Program()
    {
    }

    /// <summary>
    /// The text of each line and option (an inline expression n as "{n}"), by line id.
    /// </summary>
    public Dictionary<string, string> LineTexts { get; } = new();

    /// <summary>
    /// The tags of each line other than its #line: tag, without the '#'.
    /// </summary>
    public Dictionary<string, string[]> LineTags { get; } = new();
}

internal abstract record Statement;

internal sealed record LineStatement(string Id, Expression[] Expressions) : Statement;

internal sealed record CommandStatement(string Template, Expression[] Expressions) : Statement;

internal sealed record SetStatement(string Variable, Expression Value) : Statement;

internal sealed record JumpStatement(Expression Target) : Statement;

internal sealed record IfStatement(List<(Expression? Condition, List<Statement> Body)> Branches) : Statement;

internal sealed record OptionStatement(LineStatement Line, Expression? Condition, List<Statement> Body);

internal sealed record OptionsStatement(List<OptionStatement> Options) : Statement;
