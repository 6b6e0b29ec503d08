/*
 * Component pairing a sprite sheet with one float transform value.
 */
using DorleZa.Shared.Attributes;
using DorleZa.Shared.Graphics;

namespace Shared.Entity.Components;

[EntityComponent]
public struct TextureTransformComponent
{
    public SpriteSheet SpriteSheet;
    public float Value;
}
