namespace Calratec.CandideUI.Components.Holder;

/// <summary>
/// Should match the chatBox{NAME} SpriteSheet in the UI Graphic Assets
/// </summary>
public enum HolderStyle
{
    /// <summary>
    /// Reordering or renaming breaks the match with the sprite sheet names.
    /// </summary>
    Gold,
    Silver,
    Blue,
    Gray,
    Green,
    Orange,
    Red,
}
