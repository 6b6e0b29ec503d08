/*
 * Pairs a terminal command action with an optional suggestion callback of one of two delegate
 * types. Each constructor sets at most one suggestion and leaves the others null.
 */
namespace Calratec.Terminal;

public class TerminalCommand
{
    public readonly GameTerminal.TerminalCommandAction Action;
    public readonly GameTerminal.TerminalCommandSuggestion Suggestion;
    public readonly GameTerminal.TerminalCommandSuggestion2 Suggestion2;

    public TerminalCommand(GameTerminal.TerminalCommandAction action)
    {
        Action = action;
    }

    public TerminalCommand(GameTerminal.TerminalCommandAction action, GameTerminal.TerminalCommandSuggestion suggestion)
    {
        Action = action;
        Suggestion = suggestion;
    }

    public TerminalCommand(GameTerminal.TerminalCommandAction action, GameTerminal.TerminalCommandSuggestion2 suggestion)
    {
        Action = action;
        Suggestion2 = suggestion;
    }
}
