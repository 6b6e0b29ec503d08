/*
 * Base for turning Yarn Line objects into LocalizedLine values for one locale. Subclasses supply
 * GetLocalizedLine and LocaleCode; the other members default to no-ops or true.
 */
using System.Collections.Generic;
using Yarn;

namespace Calratec.Dialogue
{
    public abstract class LineProviderBehaviour
    {
        public YarnProject YarnProject { get; set; }

        public abstract LocalizedLine GetLocalizedLine(Line line);

        public virtual void PrepareForLines(IEnumerable<string> lineIDs)
        {
        }
        public virtual bool LinesAvailable => true;

        public abstract string LocaleCode { get; }

        public virtual void Start()
        {
            // Override this method to implement any per-initialization behaviour
        }
    }
}
