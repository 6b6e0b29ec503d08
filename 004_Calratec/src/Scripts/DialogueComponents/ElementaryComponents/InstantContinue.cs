/*
 * Zero-length marker that raises the owner's InvokeContinue event when playback reaches it. Its
 * first Update marks it done and calls InvokeFinish without touching dt, so the parent keeps
 * advancing in the same call. Continue also marks it done and returns true the first time, but
 * does not raise the event.
 */
namespace Calratec.Scripts.DialogueComponents.ElementaryComponents
{
    sealed internal class InstantContinue : IDialogueComponent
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

        public InstantContinue(CandideDialogue candideDialogue)
        {
            _candideDialogue = candideDialogue;
        }

        public bool IsReady()
        {
            if (_isDone) return true;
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
            _isDone = true;
            _candideDialogue.InvokeFinish();
        }

        public override string ToString()
        {
            return "[INSTANT_CONTINUE]";
        }
    }
}
