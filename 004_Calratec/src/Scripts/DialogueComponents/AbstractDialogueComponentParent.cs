/*
 * Shared base for the nested playback containers. It holds child components, steps through them in
 * order during Update, and reports progress as the summed length of finished children. Subclasses
 * differ only in ToString, except Word, which overrides Update with the same logic.
 */
using System.Collections.Generic;
using System.Linq;

namespace Calratec.Scripts.DialogueComponents
{
    public class AbstractDialogueComponentParent : IDialogueComponent //Dirty but okay
    {
        /// <summary>
        /// Index of the first unfinished child. It equals Components.Count once all children are
        /// done, so an empty parent is ready at once.
        /// </summary>
        protected int CurrentIndex;
        /// <summary>
        /// Sum of GetLength over the children already passed.
        /// </summary>
        protected int CurrentCharacterIndex;

        internal readonly List<IDialogueComponent> Components = new List<IDialogueComponent>();

        public bool IsReady()
        {
            return CurrentIndex >= Components.Count;
        }

        public int GetCurrentCharacterIndex()
        {
            return CurrentIndex >= Components.Count
                ? CurrentCharacterIndex
                : CurrentCharacterIndex + Components[CurrentIndex].GetCurrentCharacterIndex();
        }

        /// <summary>
        /// Includes every child regardless of playback progress.
        /// </summary>
        public string GetFinishedTextToDisplay()
        {
            return Components.Aggregate("",
                (current, component) => current + component.GetFinishedTextToDisplay());
        }

        public int GetLength()
        {
            return Components.Aggregate(0, (current, component) => current + component.GetLength());
        }

        public virtual bool Continue()
        {
            // Forwards only to the child in progress; returns false after the end.
            return CurrentIndex < Components.Count && Components[CurrentIndex].Continue();
        }

        public virtual void Update(ref double dt, DialogueInfo info)
        {
            // Ready children are passed over even when dt is used up, so zero-length pieces right
            // after the last revealed character are consumed in the same call. For Speed 20 each
            // Character costs 0.05 s, so dt 0.12 reveals three characters and leaves dt at -0.03.
            while (!IsReady())
            {
                IDialogueComponent current = Components[CurrentIndex];

                if (current.IsReady())
                {
                    CurrentCharacterIndex += current.GetLength();
                    CurrentIndex++;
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
    }
}
