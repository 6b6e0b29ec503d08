/*
 * Holds the game's display and debug toggles that the editor controls. Most are observable
 * properties generated by the MVVM toolkit, so bound views get change notifications. ShowUi
 * combines the plain DisableGameUi field with the generated EnableGameUi property.
 */
using System.Diagnostics.CodeAnalysis;
using CommunityToolkit.Mvvm.ComponentModel;

namespace DorleZa.Shared.EditorGameCommunication;

public partial class GameProperties : ObservableObject
{
    public bool DisableGameUi;

    /// <summary>
    /// ShowUi is computed on each read and raises no change notification of its own.
    /// </summary>
    public bool ShowUi => !DisableGameUi && EnableGameUi;

    /// <summary>
    /// The toolkit generates a property from each field, dropping a leading underscore and
    /// capitalising the name, so drawTileGrid becomes DrawTileGrid.
    /// </summary>
    [ObservableProperty] public bool drawTileGrid;
    [ObservableProperty] public bool drawPixelGrid;
    [ObservableProperty] private bool _enableGameAudio;
    [ObservableProperty] private bool _enableGameUi;
    [ObservableProperty] public bool showHitBoxes;
    [ObservableProperty] public bool neutraliseLighting;
    [ObservableProperty] public bool showPointLightSources;
    [ObservableProperty] private bool _overrideCamera;
    [ObservableProperty] private bool _lockCameraToPlayer;
    [ObservableProperty] private bool _quickRender;
    
}
