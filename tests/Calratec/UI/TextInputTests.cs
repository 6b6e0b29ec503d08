using Calratec.CandideUI.Input;
using Microsoft.Xna.Framework.Input;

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
}
