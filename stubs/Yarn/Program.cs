// Stand-in for the Yarn dialogue runtime, which no package registry serves: the program that a
// Dialogue runs, read straight from Yarn script text. It knows nodes (title: ... --- ... ===),
// lines with #tags and {expressions}, "->" options with an optional <<if>> and an indented body,
// <<if>>/<<elseif>>/<<else>>/<<endif>>, <<set>>, <<declare>>, <<jump>>, <<stop>> and any other
// <<command>>. Line text and tags go to LineTexts and LineTags, keyed by line id, for the
// project's localization to serve.
using System.Text;
using System.Text.RegularExpressions;

namespace Yarn;

public sealed partial class Program
{
    internal readonly Dictionary<string, List<Statement>> Nodes = new();
    internal readonly Dictionary<string, Expression> Declarations = new();

    private Program()
    {
    }

    /// <summary>
    /// The text of each line and option as written (an inline expression n becomes "{n}"), by
    /// line id: the id of its #line: tag, else one made from the node title and the line's place.
    /// </summary>
    public Dictionary<string, string> LineTexts { get; } = new();

    /// <summary>
    /// The tags of each line other than its #line: tag, without the '#'.
    /// </summary>
    public Dictionary<string, string[]> LineTags { get; } = new();

    /// <summary>
    /// Reads a Yarn script; a FormatException names the line it cannot read.
    /// </summary>
    public static Program Parse(string source)
    {
        var program = new Program();
        new Parser(program, source.Replace("\r\n", "\n").Split('\n')).ParseNodes();
        return program;
    }

    private sealed partial class Parser(Program program, string[] lines)
    {
        private int _index;
        private string _node = string.Empty;
        private int _lineCount;

        public void ParseNodes()
        {
            while (SkipBlank())
            {
                _node = string.Empty;
                while (_index < lines.Length && lines[_index].Trim() != "---")
                {
                    Match header = HeaderRegex().Match(lines[_index]);
                    if (header.Success && header.Groups[1].Value == "title")
                    {
                        _node = header.Groups[2].Value.Trim();
                    }
                    else if (!header.Success && lines[_index].Trim().Length > 0)
                    {
                        throw Error("a header (name: value) or ---");
                    }

                    _index++;
                }

                if (_node.Length == 0 || _index >= lines.Length)
                {
                    throw Error("a node with a title: header and a --- line");
                }

                if (program.Nodes.ContainsKey(_node))
                {
                    throw Error($"one node titled '{_node}'");
                }

                _index++;
                _lineCount = 0;
                List<Statement> body = ParseBlock(0);
                if (_index >= lines.Length || lines[_index].Trim() != "===")
                {
                    throw Error("=== at the end of the node");
                }

                _index++;
                program.Nodes[_node] = body;
            }
        }

        /// <summary>
        /// Statements up to a line indented less than minIndent, an <<elseif>>, <<else>> or
        /// <<endif>>, or the node's end.
        /// </summary>
        private List<Statement> ParseBlock(int minIndent)
        {
            var block = new List<Statement>();
            while (SkipBlank())
            {
                string raw = lines[_index];
                string text = raw.Trim();
                int indent = raw.Length - raw.TrimStart().Length;
                if (text == "===" || indent < minIndent || IfKeyword(text) is "elseif" or "else" or "endif")
                {
                    break;
                }

                if (text.StartsWith("->"))
                {
                    block.Add(ParseOptions(indent));
                }
                else if (IfKeyword(text) == "if")
                {
                    block.Add(ParseIf(minIndent));
                }
                else if (text.StartsWith("<<") && text.EndsWith(">>"))
                {
                    if (ParseCommand(text[2..^2].Trim()) is { } statement)
                    {
                        block.Add(statement);
                    }

                    _index++;
                }
                else
                {
                    block.Add(ParseLine(text));
                    _index++;
                }
            }

            return block;
        }

        private Statement ParseOptions(int indent)
        {
            var options = new List<OptionStatement>();
            while (SkipBlank() && lines[_index].Trim().StartsWith("->")
                   && lines[_index].Length - lines[_index].TrimStart().Length == indent)
            {
                string text = lines[_index].Trim()[2..].Trim();
                Expression? condition = null;
                Match ifMatch = OptionConditionRegex().Match(text);
                if (ifMatch.Success)
                {
                    condition = Expression.Parse(ifMatch.Groups[2].Value, _index + 1);
                    text = ifMatch.Groups[1].Value + ifMatch.Groups[3].Value;
                }

                LineStatement line = ParseLine(text.Trim());
                _index++;
                options.Add(new OptionStatement(line, condition, ParseBlock(indent + 1)));
            }

            return new OptionsStatement(options);
        }

        private Statement ParseIf(int minIndent)
        {
            var branches = new List<(Expression? Condition, List<Statement> Body)>();
            string keyword = "if";
            while (keyword != "endif")
            {
                string text = lines[_index].Trim();
                string condition = text[2..^2].Trim()[keyword.Length..].Trim();
                _index++;
                branches.Add((keyword == "else" ? null : Expression.Parse(condition, _index), ParseBlock(minIndent)));
                if (_index >= lines.Length || IfKeyword(lines[_index].Trim()) is not ("elseif" or "else" or "endif"))
                {
                    throw Error("<<endif>>");
                }

                keyword = IfKeyword(lines[_index].Trim())!;
            }

            _index++;
            return new IfStatement(branches);
        }

        /// <summary>
        /// Null for a declaration, which only gives its variable a starting value.
        /// </summary>
        private Statement? ParseCommand(string text)
        {
            string word = text.Split(' ', 2)[0];
            string rest = text[word.Length..].Trim();
            switch (word)
            {
                case "set":
                case "declare":
                {
                    Match set = SetRegex().Match(rest);
                    if (!set.Success)
                    {
                        throw Error($"<<{word} $name to value>>");
                    }

                    Expression value = Expression.Parse(set.Groups[2].Value, _index + 1);
                    if (word == "declare")
                    {
                        program.Declarations[set.Groups[1].Value] = value;
                        return null;
                    }

                    return new SetStatement(set.Groups[1].Value, value);
                }
                case "jump":
                    return new JumpStatement(rest.StartsWith('{') && rest.EndsWith('}')
                        ? Expression.Parse(rest[1..^1], _index + 1)
                        : Expression.Constant(rest));
                case "stop":
                    return new StopStatement();
                default:
                    (string template, Expression[] expressions) = ExtractExpressions(text);
                    return new CommandStatement(template, expressions);
            }
        }

        private LineStatement ParseLine(string text)
        {
            // Tags are the words at the end that start with '#'.
            Match match = LineTagsRegex().Match(text);
            string body = match.Groups[1].Value.Trim();
            string[] tags = match.Groups[2].Value.Split(' ', StringSplitOptions.RemoveEmptyEntries).Select(t => t[1..]).ToArray();
            string id = tags.FirstOrDefault(t => t.StartsWith("line:")) ?? $"line:{_node}-{_lineCount}";
            _lineCount++;
            (string template, Expression[] expressions) = ExtractExpressions(body);
            if (program.LineTexts.ContainsKey(id))
            {
                throw Error($"one line with id '{id}'");
            }

            program.LineTexts[id] = template;
            program.LineTags[id] = tags.Where(t => !t.StartsWith("line:")).ToArray();
            return new LineStatement(id, expressions);
        }

        /// <summary>
        /// Replaces each {expression} with {0}, {1}, ... and returns the expressions in order.
        /// </summary>
        private (string Template, Expression[] Expressions) ExtractExpressions(string text)
        {
            var template = new StringBuilder();
            var expressions = new List<Expression>();
            int i = 0;
            while (i < text.Length)
            {
                int open = text.IndexOf('{', i);
                if (open < 0)
                {
                    template.Append(text, i, text.Length - i);
                    break;
                }

                int close = text.IndexOf('}', open);
                if (close < 0)
                {
                    throw Error("} to close the {");
                }

                template.Append(text, i, open - i).Append('{').Append(expressions.Count).Append('}');
                expressions.Add(Expression.Parse(text[(open + 1)..close], _index + 1));
                i = close + 1;
            }

            return (template.ToString(), expressions.ToArray());
        }

        /// <summary>
        /// Moves to the next line that is neither blank nor a comment; false at the end.
        /// </summary>
        private bool SkipBlank()
        {
            while (_index < lines.Length && (lines[_index].Trim().Length == 0 || lines[_index].TrimStart().StartsWith("//")))
            {
                _index++;
            }

            return _index < lines.Length;
        }

        private static string? IfKeyword(string text)
        {
            Match match = IfKeywordRegex().Match(text);
            return match.Success ? match.Groups[1].Value : null;
        }

        private FormatException Error(string expected) =>
            new($"Yarn script line {_index + 1}: expected {expected}.");

        [GeneratedRegex(@"^\s*(\w+)\s*:(.*)$")]
        private static partial Regex HeaderRegex();

        [GeneratedRegex(@"^<<\s*(if|elseif|else|endif)\b.*>>$")]
        private static partial Regex IfKeywordRegex();

        [GeneratedRegex(@"^(.*?)<<\s*if\s+(.*?)>>(.*)$")]
        private static partial Regex OptionConditionRegex();

        [GeneratedRegex(@"^(.*?)((?:\s+#\S+)*)$")]
        private static partial Regex LineTagsRegex();

        [GeneratedRegex(@"^(\$\w+)\s*(?:=|to)\s*(.+?)(?:\s+as\s+\w+)?$")]
        private static partial Regex SetRegex();
    }
}

internal abstract record Statement;

internal sealed record LineStatement(string Id, Expression[] Expressions) : Statement;

internal sealed record CommandStatement(string Template, Expression[] Expressions) : Statement;

internal sealed record SetStatement(string Variable, Expression Value) : Statement;

internal sealed record JumpStatement(Expression Target) : Statement;

internal sealed record StopStatement : Statement;

internal sealed record IfStatement(List<(Expression? Condition, List<Statement> Body)> Branches) : Statement;

internal sealed record OptionStatement(LineStatement Line, Expression? Condition, List<Statement> Body);

internal sealed record OptionsStatement(List<OptionStatement> Options) : Statement;
