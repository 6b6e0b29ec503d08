/*
 * Zero-length component that is always ready and does nothing during playback; only its ToString
 * shows the stored command text. Since IsReady is true from the start, a parent passes over it
 * without spending any dt.
 */
namespace Calratec.Scripts.DialogueComponents.ElementaryComponents
{
    internal class Command : IDialogueComponent
    {
        private readonly string _command;

        public Command(string command)
        {
            _command = command;
        }

        public bool IsReady()
        {
            return true;
        }

        public int GetCurrentCharacterIndex()
        {
            return 0;
        }

        public string GetFinishedTextToDisplay()
        {
            return string.Empty;
        }

        public int GetLength()
        {
            return 0;
        }

        public bool Continue()
        {
            return false;
        }

        public void Update(ref double dt, DialogueInfo info)
        {
        }

        public override string ToString()
        {
            return "[COMMAND: " + _command + "]";
        }
    }
}
