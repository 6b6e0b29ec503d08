/*
 * Holds a crop's id, growth-stage visuals, 3D offset and a flag for random sprite flipping.
 */
using DorleZa.Shared.Graphics;
using Microsoft.Xna.Framework;

namespace Calratec.Data;

public class CropDisplayData
{
    public string Id = string.Empty;
    public CropDisplayStage[] Stages = [];
    public Vector3 Offset3D;
    public bool DisableRandomSpriteFlip;
}
