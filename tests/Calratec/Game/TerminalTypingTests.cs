using System.Reflection;
using System.Text;
using KeyboardInput = Calratec.KeyboardInput;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;

namespace Tests.Calratec.Game;

public class TerminalTypingTests
{
    /// <summary>
    /// A slow frame gets a line's characters from the window and its Return together: the terminal
    /// (GameTerminal, listening as it does) runs the line whole ("Command not found" for ".na" before).
    /// </summary>
    [Fact]
    public void ALineTypedAndEnteredInOneUpdateRunsWhole()
    {
        var line = new StringBuilder();
        var entered = new List<string>();
        KeyboardInput.CharEnteredHandler onChar = (e, _) => line.Append(e.Character);
        KeyboardInput.KeyEventHandler onKey = (e, _) =>
        {
            if (e.KeyCode == Keys.Enter) entered.Add(line.ToString());
        };
        KeyboardInput.CharPressed += onChar;
        KeyboardInput.KeyPressed += onKey;
        var setKeys = typeof(Keyboard).GetMethod("SetKeys", BindingFlags.NonPublic | BindingFlags.Static)!;
        var textInput = typeof(KeyboardInput).GetMethod("OnTextInput", BindingFlags.NonPublic | BindingFlags.Static)!;
        try
        {
            setKeys.Invoke(null, [new List<Keys>()]);
            KeyboardInput.Update();
            foreach (char c in ".name Someone")
                textInput.Invoke(null, [null, new TextInputEventArgs(c, Keys.None)]);
            setKeys.Invoke(null, [new List<Keys> { Keys.Enter }]);

            KeyboardInput.Update();

            Assert.Equal([".name Someone"], entered);
        }
        finally
        {
            KeyboardInput.CharPressed -= onChar;
            KeyboardInput.KeyPressed -= onKey;
            setKeys.Invoke(null, [new List<Keys>()]);
            KeyboardInput.Update();
        }
    }
}
