/*
 * Base for editor states: each instance gets a new Guid, and subclasses implement Restore.
 */
using System;
using Microsoft.Xna.Framework;

namespace DorleZa.Shared
{
    public abstract class EditorGameState
    {
        public Guid Guid = Guid.NewGuid();
        public GameTime GameTime = null;

        public abstract void Restore();
    }
}
