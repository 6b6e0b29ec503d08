/*
 * Pairs a sprite sheet with a frame index to pick one image from it.
 */
using DorleZa.Shared.Graphics;

namespace Calratec.CandideUI.Components.Dialogue;

public struct ActorImageArgs
{
    public SpriteSheet Sheet;
    public int Frame;
}
