/*
 * Component carrying one XNA Matrix as an entity's mesh transform.
 */
using DorleZa.Shared.Attributes;
using Microsoft.Xna.Framework;

namespace Shared.Entity.Components;

[EntityComponent]
public struct MeshTransformComponent
{
    public Matrix Matrix;
}
