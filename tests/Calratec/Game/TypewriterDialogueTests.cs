/*
 * Checks that CandideDialogue strips its commands from the text and that its timed reveal stops at
 * a button wait until Continue is called.
 */
using Calratec.Scripts;

namespace Tests.Calratec.Game;

public class TypewriterDialogueTests
{
    [Fact]
    public void DialogueTextLosesItsCommandsAndRevealsUpToAButtonWait()
    {
        var dialogue = new CandideDialogue(60, "Hello there.<b Bye now.");
        dialogue.ConvertText();

        Assert.Equal("Hello there. Bye now.", dialogue.TextWithoutCommands);

        double dt = 100;
        dialogue.Update(ref dt);
        Assert.True(dialogue.IsWaitingForInput);
        int shownBeforeContinue = dialogue.GetVisibleCharacters();
        Assert.True(shownBeforeContinue < dialogue.TextWithoutCommands.Length);

        dialogue.Continue();
        // dt is passed by ref to Update, so it is set to 100 again before the second call.
        dt = 100;
        dialogue.Update(ref dt);
        Assert.Equal(dialogue.TextWithoutCommands.Length, dialogue.GetVisibleCharacters());
    }

    [Fact]
    public void ASpeedCommandWithNoNumberIsSkippedAndALastSentenceEndingInASpaceIsKept()
    {
        var dialogue = new CandideDialogue(60, "Hello /s[x]there ");
        dialogue.ConvertText();

        // The /s command with a non-numeric argument stays in the text verbatim, and so does the
        // trailing space.
        Assert.Equal("Hello /s[x]there ", dialogue.TextWithoutCommands);
    }
}
