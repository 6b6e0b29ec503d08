/*
 * Tests that dialogue command text splits on spaces, that quoted parts stay whole with escaped
 * quotes kept, and that an unclosed quote runs to the end.
 */
using Calratec.Dialogue;

namespace Tests.Calratec.Game;

public class DialogueCommandTests
{
    [Fact]
    public void CommandTextSplitsOnSpacesButKeepsQuotedWordsTogether()
    {
        // The double space before 20 must not produce an empty token.
        Assert.Equal(["HandInItem", "iron ore", "20"], DialogueRunnerHelper.SplitCommandText("HandInItem \"iron ore\"  20"));
    }

    [Fact]
    public void QuotedTextKeepsEscapedQuotesAndAnUnclosedQuoteRunsToTheEnd()
    {
        Assert.Equal(["say", "he said \"hi\""], DialogueRunnerHelper.SplitCommandText("say \"he said \\\"hi\\\"\""));
        Assert.Equal(["say", "to the end"], DialogueRunnerHelper.SplitCommandText("say \"to the end"));
    }
}
