// Stand-in for the Yarn dialogue runtime: the expressions of a Yarn script, as in <<if>>, <<set>>,
// option conditions and {inline} values. Values are numbers (float), strings and bools; a variable
// that is neither stored nor declared reads as the empty value of whatever it meets (0, "", false).
using System.Globalization;
using System.Text;

namespace Yarn;

internal sealed class Expression
{
    private readonly Func<Dialogue, object?> _evaluate;

    private Expression(Func<Dialogue, object?> evaluate)
    {
        _evaluate = evaluate;
    }

    public object? Evaluate(Dialogue dialogue) => _evaluate(dialogue);

    public static Expression Constant(object value) => new(_ => value);

    public static Expression Parse(string text, int line)
    {
        var parser = new ExpressionParser(Tokenize(text, line), line);
        Expression expression = parser.ParseOr();
        parser.ExpectEnd();
        return expression;
    }

    public static float ToNumber(object? value) => value switch
    {
        null => 0,
        bool b => b ? 1 : 0,
        string s => float.Parse(s, CultureInfo.InvariantCulture),
        _ => Convert.ToSingle(value, CultureInfo.InvariantCulture),
    };

    public static bool ToBool(object? value) => value switch
    {
        null => false,
        bool b => b,
        string s => s.Length > 0,
        _ => ToNumber(value) != 0,
    };

    public static string ToText(object? value) => value switch
    {
        null => string.Empty,
        float f => f.ToString(CultureInfo.InvariantCulture),
        _ => Convert.ToString(value, CultureInfo.InvariantCulture) ?? string.Empty,
    };

    private static bool AreEqual(object? a, object? b)
    {
        if (a is bool || b is bool)
        {
            return ToBool(a) == ToBool(b);
        }

        if (a is string || b is string)
        {
            return ToText(a) == ToText(b);
        }

        return ToNumber(a) == ToNumber(b);
    }

    private static List<string> Tokenize(string text, int line)
    {
        var tokens = new List<string>();
        int i = 0;
        while (i < text.Length)
        {
            char c = text[i];
            if (char.IsWhiteSpace(c))
            {
                i++;
            }
            else if (c == '"')
            {
                var literal = new StringBuilder("\"");
                i++;
                while (i < text.Length && text[i] != '"')
                {
                    if (text[i] == '\\' && i + 1 < text.Length)
                    {
                        i++;
                    }

                    literal.Append(text[i++]);
                }

                if (i >= text.Length)
                {
                    throw new FormatException($"Yarn script line {line}: unclosed string in '{text}'.");
                }

                i++;
                tokens.Add(literal.ToString());
            }
            else if (char.IsLetterOrDigit(c) || c is '$' or '_' or '.')
            {
                int start = i++;
                while (i < text.Length && (char.IsLetterOrDigit(text[i]) || text[i] is '_' or '.'))
                {
                    i++;
                }

                tokens.Add(text[start..i]);
            }
            else
            {
                string two = i + 1 < text.Length ? text.Substring(i, 2) : string.Empty;
                string op = two is "==" or "!=" or "<=" or ">=" or "&&" or "||" ? two : c.ToString();
                if (!"==!=<=>=&&||<>!+-*/%(),=".Contains(op))
                {
                    throw new FormatException($"Yarn script line {line}: unexpected '{c}' in '{text}'.");
                }

                tokens.Add(op);
                i += op.Length;
            }
        }

        return tokens;
    }

    private sealed class ExpressionParser(List<string> tokens, int line)
    {
        private int _position;

        public void ExpectEnd()
        {
            if (_position < tokens.Count)
            {
                throw Error($"end of expression, found '{tokens[_position]}'");
            }
        }

        public Expression ParseOr()
        {
            Expression left = ParseAnd();
            while (Accept("or", "||", "xor", "^") is { } op)
            {
                Expression a = left, b = ParseAnd();
                left = op is "xor" or "^"
                    ? new(d => ToBool(a.Evaluate(d)) != ToBool(b.Evaluate(d)))
                    : new(d => ToBool(a.Evaluate(d)) || ToBool(b.Evaluate(d)));
            }

            return left;
        }

        private Expression ParseAnd()
        {
            Expression left = ParseNot();
            while (Accept("and", "&&") != null)
            {
                Expression a = left, b = ParseNot();
                left = new(d => ToBool(a.Evaluate(d)) && ToBool(b.Evaluate(d)));
            }

            return left;
        }

        private Expression ParseNot()
        {
            if (Accept("not", "!") != null)
            {
                Expression a = ParseNot();
                return new(d => !ToBool(a.Evaluate(d)));
            }

            return ParseComparison();
        }

        private Expression ParseComparison()
        {
            Expression a = ParseSum();
            string? op = Accept("==", "=", "is", "eq", "!=", "neq", "<", "lt", ">", "gt", "<=", "lte", ">=", "gte");
            if (op == null)
            {
                return a;
            }

            Expression b = ParseSum();
            return op switch
            {
                "==" or "=" or "is" or "eq" => new(d => AreEqual(a.Evaluate(d), b.Evaluate(d))),
                "!=" or "neq" => new(d => !AreEqual(a.Evaluate(d), b.Evaluate(d))),
                "<" or "lt" => new(d => ToNumber(a.Evaluate(d)) < ToNumber(b.Evaluate(d))),
                ">" or "gt" => new(d => ToNumber(a.Evaluate(d)) > ToNumber(b.Evaluate(d))),
                "<=" or "lte" => new(d => ToNumber(a.Evaluate(d)) <= ToNumber(b.Evaluate(d))),
                _ => new(d => ToNumber(a.Evaluate(d)) >= ToNumber(b.Evaluate(d))),
            };
        }

        private Expression ParseSum()
        {
            Expression left = ParseProduct();
            while (Accept("+", "-") is { } op)
            {
                Expression a = left, b = ParseProduct();
                left = op == "-"
                    ? new(d => ToNumber(a.Evaluate(d)) - ToNumber(b.Evaluate(d)))
                    : new(d =>
                    {
                        object? x = a.Evaluate(d), y = b.Evaluate(d);
                        return x is string || y is string ? ToText(x) + ToText(y) : ToNumber(x) + ToNumber(y);
                    });
            }

            return left;
        }

        private Expression ParseProduct()
        {
            Expression left = ParseUnary();
            while (Accept("*", "/", "%") is { } op)
            {
                Expression a = left, b = ParseUnary();
                left = op switch
                {
                    "*" => new(d => ToNumber(a.Evaluate(d)) * ToNumber(b.Evaluate(d))),
                    "/" => new(d => ToNumber(a.Evaluate(d)) / ToNumber(b.Evaluate(d))),
                    _ => new(d => ToNumber(a.Evaluate(d)) % ToNumber(b.Evaluate(d))),
                };
            }

            return left;
        }

        private Expression ParseUnary()
        {
            if (Accept("-") != null)
            {
                Expression a = ParseUnary();
                return new(d => -ToNumber(a.Evaluate(d)));
            }

            return ParsePrimary();
        }

        private Expression ParsePrimary()
        {
            if (_position >= tokens.Count)
            {
                throw Error("a value");
            }

            string token = tokens[_position++];
            if (token == "(")
            {
                Expression inner = ParseOr();
                Expect(")");
                return inner;
            }

            if (token.StartsWith('"'))
            {
                return Constant(token[1..]);
            }

            if (token is "true" or "false")
            {
                return Constant(token == "true");
            }

            if (float.TryParse(token, NumberStyles.Float, CultureInfo.InvariantCulture, out float number))
            {
                return Constant(number);
            }

            if (token.StartsWith('$'))
            {
                return new(d => d.GetVariable(token));
            }

            if (!char.IsLetter(token[0]) && token[0] != '_')
            {
                throw Error($"a value, found '{token}'");
            }

            Expect("(");
            var arguments = new List<Expression>();
            if (Accept(")") == null)
            {
                do
                {
                    arguments.Add(ParseOr());
                } while (Accept(",") != null);

                Expect(")");
            }

            return new(d => d.CallFunction(token, arguments.Select(a => a.Evaluate(d)).ToArray()));
        }

        private string? Accept(params string[] options)
        {
            if (_position < tokens.Count && options.Contains(tokens[_position]))
            {
                return tokens[_position++];
            }

            return null;
        }

        private void Expect(string token)
        {
            if (Accept(token) == null)
            {
                throw Error($"'{token}'");
            }
        }

        private FormatException Error(string expected) =>
            new($"Yarn script line {line}: expected {expected} in '{string.Join(" ", tokens)}'.");
    }
}
