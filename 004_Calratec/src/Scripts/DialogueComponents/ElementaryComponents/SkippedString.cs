/*
 * Text that appears in the finished output but costs no playback time, such as a layout command.
 * It is always ready, and it adds _size, not its text length, to the visible-character index; a
 * size of 0 means it is not counted.
 */
namespace Calratec.Scripts.DialogueComponents.ElementaryComponents
{
    internal class SkippedString : IDialogueComponent
    {
        private readonly string _text;
        private readonly int _size;

        public SkippedString(string c, int size = 0)
        {
            _text = c;
            _size = size;
        }

        public bool IsReady()
        {
            return true;
        }

        public int GetCurrentCharacterIndex()
        {
            return _size;
        }

        public string GetFinishedTextToDisplay()
        {
            return _text;
        }

        public int GetLength()
        {
            return _size;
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
            return "[SKIP: " + _text + "]";
        }
    }
}
