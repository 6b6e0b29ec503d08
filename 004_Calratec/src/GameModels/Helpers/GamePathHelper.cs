/*
 * Builds the folder paths used for save data under the user's application-data directory. A base
 * folder is chosen by platform, and per-profile folders are nested under a profiles subfolder
 * named after the current profile. GetFolderPath maps each folder kind to a path and, by default,
 * creates the directory.
 */
using System;
using System.IO;
using Calratec.UserSettings;
using Calratec.World;

namespace Calratec.GameModels.Helpers;

public static class GamePathHelper {
  private static readonly string WindowsBaseSavePortOverPath = Path.Combine( Environment.GetFolderPath( Environment.SpecialFolder.ApplicationData ), "Romestead\\Alpha");
  private static readonly string WindowsBaseSavePath = Path.Combine( Environment.GetFolderPath( Environment.SpecialFolder.ApplicationData ), "Romestead\\EA");
  private static readonly string DefaultBaseSavePath = Path.Combine( Environment.GetFolderPath( Environment.SpecialFolder.ApplicationData ), "Romestead\\EA");

  /// <summary>
  /// Read on every access, so a profile change takes effect on the next GetFolderPath call.
  /// </summary>
  private static string ProfilePath => Path.Combine( "profiles",GameUserSettings.Profile.ToString() );
  public static string GetFolderPath( GameFolder folder, bool createDirectory = true ) {
    // Both base fields are built from the same subpath, so either branch gives the same folder.
    var basePath = MonoGame.Framework.Utilities.PlatformInfo.MonoGamePlatform == MonoGame.Framework.Utilities.MonoGamePlatform.Windows ? WindowsBaseSavePath : DefaultBaseSavePath;
    var path = folder switch {
      GameFolder.PortOverBasePath => WindowsBaseSavePortOverPath,
      GameFolder.BasePath => basePath,
      GameFolder.CurrentProfile => Path.Combine(basePath, ProfilePath),
      GameFolder.Settings => Path.Combine(basePath, ProfilePath, "settings"),
      GameFolder.Characters=> Path.Combine(basePath, ProfilePath, "characters"),
      GameFolder.WorldMaps => Path.Combine(basePath, ProfilePath, "world_maps"),
      GameFolder.SavedWorlds => Path.Combine(basePath, ProfilePath, "saved_worlds"),
      _ => throw new ArgumentOutOfRangeException( nameof( folder ),folder,null )
    };

    // CreateDirectory also succeeds when the folder exists. With createDirectory false, the
    // returned path may not exist yet.
    if ( createDirectory ) {
      Directory.CreateDirectory( path );
    }

    return path;
  }
}
