using Calratec;
using Calratec.CandideUI.Input;
using Microsoft.Xna.Framework.Input;
using MonoGame.IMEHelper;

namespace Tests.Calratec.UI;

public class TextInputTests
{
    [Fact]
    public void BackSpaceAtTheEndOfATextDeletesItsLastCharacters()
    {
        var box = new CandideTextInputBox { Text = "abcdef" };
        box.CursorPosition = box.Text.Length;

        box.OnKeyDown(Keys.Back);
        box.OnKeyDown(Keys.Back);

        Assert.Equal("abcd", box.Text);
        Assert.Equal(4, box.CursorPosition);
    }

    /// <summary>
    /// The chat window reads the Enter that sends its line in its own update, after the keys reached
    /// its text box, and its box losing the focus would drop the line.
    /// </summary>
    [Fact]
    public void EnterInAOneLineBoxLeavesItFocusedWithItsTextForTheWindowThatHoldsIt()
    {
        Globals.ImeHandler ??= new WinFormsIMEHandler(null!, false);
        var box = new CandideTextInputBox { Text = "hi" };
        box.Focus();
        try
        {
            box.OnKeyDown(Keys.Enter);

            Assert.True(box.IsKeyboardFocused);
            Assert.Equal("hi", box.Text);
        }
        finally
        {
            box.Unfocus();
        }
    }
}
