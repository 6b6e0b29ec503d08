namespace ObteRa.ServerSystems;

/// <summary>
/// The director of what the world does on its own as time goes by. The first commit gives only its
/// start on a loaded world, with nothing that it sets up there.
/// </summary>
public static class ServerDirectorSystem
{
    public static void AfterWorldGameStateLoaded()
    {
    }
}
