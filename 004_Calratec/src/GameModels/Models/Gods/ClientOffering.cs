using Shared.Models.Gods;

namespace Calratec.GameModels.Models.Gods;

/// <summary>
/// An offering the server currently makes available, with the number of repeats it has left.
/// </summary>
public class ClientOffering
{
    public int CurrentRepeats;
    public Offering Offering;

    public ClientOffering(int currentRepeats, Offering offering)
    {
        CurrentRepeats = currentRepeats;
        Offering = offering;
    }
}
