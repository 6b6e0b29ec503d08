/*
 * An AI that never chooses anything: GetNextAction always returns null.
 */
using Shared.Entity.Base;

namespace Calratec.Entities.Ai;

public class NoActionsAi : ClientAiBase
{
    public override AbstractAction? GetNextAction()
    {
        return null;
    }
}
