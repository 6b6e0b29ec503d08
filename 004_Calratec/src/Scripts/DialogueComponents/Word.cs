/*
 * Container of the components of one word. IsEmpty lets the parser skip adding empty words. Its
 * Update matches the base version, advancing over finished children and updating the current one
 * until dt runs out. Incrementing CurrentIndex before adding the length gives the same result.
 */
namespace Calratec.Scripts.DialogueComponents
{
    internal class Word : AbstractDialogueComponentParent
    {
        public bool IsEmpty()
        {
            return Components.Count == 0;
        }

        public override void Update(ref double dt, DialogueInfo info)
        {
            while (!IsReady())
            {
                var current = Components[CurrentIndex];

                if (current.IsReady())
                {
                    CurrentIndex++;
                    CurrentCharacterIndex += current.GetLength();
                }
                else
                {
                    if (dt <= 0)
                    {
                        return;
                    }

                    current.Update(ref dt, info);
                }
            }
        }

        public override string ToString()
        {
            string result = "[WORD: '";

            foreach (var c in Components)
            {
                result += c.ToString();
            }

            result += "']";
            return result;
        }
    }
}
