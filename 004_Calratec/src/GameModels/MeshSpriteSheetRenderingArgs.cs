/*
 * Bundles the settings for drawing one sprite sheet frame on a mesh: frame, direction, depth
 * offset, optional mesh, mesh offset and UV mode.
 */
using DorleZa.Shared.Graphics;
using DorleZa.Shared.Models;
using Microsoft.Xna.Framework;

namespace Calratec.GameModels;
public class MeshSpriteSheetRenderingArgs
{
    public required SpriteSheet SpriteSheet;
    public int Frame = 0;
    public float Direction = 0;
    public float DepthOffset = 0;
    public EntityMesh? EntityMesh;

    public Vector3 MeshOffset = Vector3.Zero;
    public bool UsePositionBasedUvs = false;
}
