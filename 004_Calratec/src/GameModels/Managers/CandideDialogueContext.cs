using System;

namespace Calratec.GameModels.Managers;

public struct CandideDialogueContext
{
    public Guid? CurrentCitizenId;
    public Guid? EntityId;
    public Action OnDialogueClosing; // Called by the kill entity action.
}
