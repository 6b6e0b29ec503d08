/*
 * Tracks dialogue contexts by id. Removing a context runs its closing callback, while a full game
 * state sync clears every context without running any callbacks.
 */
using ObteRa.ServerServices;
using System;
using System.Collections.Generic;

namespace Calratec.GameModels.Managers;

public static class DialogueManager
{
    public static readonly Dictionary<Guid, CandideDialogueContext> DialogueContexts = new();

    public static void SetDialogueContext(Guid id, CandideDialogueContext context)
    {
        // Setting an existing id replaces its context without running the old context's closing
        // callback.
        DialogueContexts[id] = context;
    }

    public static void RemoveDialogueContext(Guid id)
    {
        if (DialogueContexts.TryGetValue(id, out var context))
        {
            context.OnDialogueClosing?.Invoke();
        }

        DialogueContexts.Remove(id);
    }

    public static void SynchFullGameState()
    {
        DialogueContexts.Clear();
    }
}
