/*
 * Defines DialogueActor, the mutable per-key record that DialogueRunner stores and hands to
 * listeners, plus an empty TypeWriterEffect class. Id is readonly, while frame, title, sprite path
 * and display name are updated in place.
 */
using System.Collections.Immutable;

namespace Calratec.Dialogue
{
    public class DialogueActor
    {
        public string Title;
        public int Frame = 0;

        public string SpriteSheetPath;
        public readonly string Id;
        public string DisplayName;

        public TypeWriterEffect TypeWriterEffect;
        
        public DialogueActor(string spriteSheetPath, int frame, string id, string title, string displayName)
        {
            SpriteSheetPath = spriteSheetPath;
            Frame = frame;
            Id = id;
            Title = title;
            DisplayName = displayName;
        }
    }

    public class TypeWriterEffect
    {
        
    }
}
