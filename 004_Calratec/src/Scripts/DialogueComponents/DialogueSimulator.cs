/*
 * Root container that ConvertText fills with Sentences; ToString prints the whole tree for
 * debugging.
 */
using Calratec.Graphics;

namespace Calratec.Scripts.DialogueComponents
{
    internal class DialogueSimulator : AbstractDialogueComponentParent
    {
        public override string ToString()
        {
            string result = "[DIALOGUE SIMULATOR: ";

            foreach (var c in Components)
            {
                result += c.ToString();
            }

            result += "]";
            return result;
        }
    }
}
