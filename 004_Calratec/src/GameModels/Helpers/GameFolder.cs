/*
 * Seven folder locations, from CurrentProfile at zero to PortOverBasePath at six.
 */
namespace Calratec.GameModels.Helpers;

public enum GameFolder
{
    CurrentProfile,
    Settings,
    Characters,
    SavedWorlds,
    WorldMaps,
    BasePath,
    PortOverBasePath
}
