/*
 * Zero-length component that halts playback until Continue is called. While it is pending, IsReady
 * and Update both set the owner's IsWaitingForInput, and Update sets dt to zero so no later
 * component advances in that call. The first Continue marks it done and returns true; later calls
 * return false.
 */
namespace Calratec.Scripts.DialogueComponents.ElementaryComponents
{
    sealed internal class ButtonPressWait : IDialogueComponent
    {
        private readonly CandideDialogue _candideDialogue;
        private bool _isDone;

        public int GetLength()
        {
            return 0;
        }

        public bool Continue()
        {
            if (!_isDone)
            {
                _isDone = true;
                return true;
            }

            return false;
        }

        public ButtonPressWait(CandideDialogue candideDialogue)
        {
            _candideDialogue = candideDialogue;
        }

        public bool IsReady()
        {
            if (_isDone) return true;
            _candideDialogue.IsWaitingForInput = true;
            return _isDone;
        }

        public int GetCurrentCharacterIndex()
        {
            return 0;
        }

        public string GetFinishedTextToDisplay()
        {
            return string.Empty;
        }

        public void Update(ref double dt, DialogueInfo info)
        {
            _candideDialogue.IsWaitingForInput = true;
            dt = 0;
        }

        public override string ToString()
        {
            return "[BUTTON_PRESS_WAIT]";
        }
    }
}
