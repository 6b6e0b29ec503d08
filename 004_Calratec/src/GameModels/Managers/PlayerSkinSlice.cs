/*
 * One layer of the player's look: SpacTag, draw layer, depth offset, sprite sheets keyed by string
 * and path, and a required HideBase flag.
 */
using System.Collections.Generic;
using DorleZa.Shared.Graphics;

namespace Calratec.GameModels.Managers;

public struct PlayerSkinSlice
{
    public int SpacTag;
    public float Layer;
    public Dictionary<string, SpriteSheet> SpriteSheet;
    public required bool HideBase;
    public string SpriteSheetPath;
    public float DepthOffset;
}
