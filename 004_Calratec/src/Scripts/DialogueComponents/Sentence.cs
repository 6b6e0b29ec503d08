/*
 * Container of the Words making up one sentence; playback behaviour comes from the base class.
 */
namespace Calratec.Scripts.DialogueComponents
{
    internal class Sentence : AbstractDialogueComponentParent
    {
        public override string ToString()
        {
            string result = "[SENTENCE: ";

            foreach (var c in Components)
            {
                result += c.ToString();
            }

            result += "]";
            return result;
        }
    }
}
