namespace ObteRa.Entities.ControllerSets.PuzzleMechanics;

/// <summary>
/// One tile of a path memory puzzle's board: where it is, whether it is lit, and whether a player
/// stands on it.
/// </summary>
public class SequencePuzzlePlatform
{
    public Vector3 Position;
    public bool IsActive;
    public bool PlayerOnPlatform;
}

/// <summary>
/// The puzzle lit one tile of the solution and put out the one before (-1: none); or, on a wrong
/// step, puts out all its tiles and tells that the puzzle failed.
/// </summary>
public class SequencePuzzleMessage
{
    public int IndexOfActivatedPlatform = -1;
    public int IndexOfDeactivatedPlatform = -1;
    public bool ResetPlatforms;
    public bool PuzzleFailed;
}
