/*
 * Component holding an interaction script name, an interaction type and an interaction-area flag.
 */
using DorleZa.Shared.Attributes;
using Shared.Models.Interaction;

namespace Shared.Entity.Components;

[EntityComponent]
public struct InteractComponent
{
    public string ScriptName;
    public bool IsInteractionArea;
    public InteractionType InteractionType;
}
