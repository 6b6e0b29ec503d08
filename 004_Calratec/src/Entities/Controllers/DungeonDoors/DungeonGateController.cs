/*
 * A gate whose open or closed look, collision and sound come from the server state. In
 * OnServerSetState, states 0 and 2 close the gate: they restart the close animation and make the
 * gate physical. State 1 opens it: it restarts the open animation and removes the physical flag.
 * Update then plays whichever animation matches the state and keeps the other one reset. When the
 * shown frame is one past the closed frame, BeforeRender draws that frame itself as a transformed
 * sprite and hides the normal entity sprite.
 */
using DorleZa.Shared.Attributes;
using DorleZa.Shared.Graphics;
using DorleZa.Shared.Helpers;
using Calratec.Graphics;
using Microsoft.Xna.Framework;
using Shared.Entity.Base;
using Shared.Entity.Components;
using Calratec.Sound;

namespace Calratec.Entities.Controllers.DungeonDoors;

[ControllerParameter(typeof(int), "openframe", 1)]
[ControllerParameter(typeof(int), "closedframe", 0)]
public class DungeonGateController : AbstractController
{
    /// <summary>
    /// Frame indices are relative; Update adds _closedFrame to them.
    /// </summary>
    private FrameAnimation _closeAnimation = new(new[] { 2, 4, 0 }, 0.05f, false);

    private int _closedFrame = 0;
    private FrameAnimation _openAnimation = new(new[] { 4, 3, 2, 1 }, 0.05f, false);

    private int _openFrame;

    public override void EntityInitialize()
    {
        // Read here, but Update and BeforeRender offset frames by _closedFrame only.
        _openFrame = Parameters.GetInt("openframe", 0);
        _closedFrame = Parameters.GetInt("closedframe", 0);
    }

    public override void OnServerSetState(int state)
    {
        // Captured before the base call so the sound check for state 1 can tell a real change from
        // a repeat.
        var prevState = State;
        base.OnServerSetState(state);
        switch (State)
        {
            case 0:
            case 2:
                    _closeAnimation.Restart();
                    Entity.MaskRef.SetFlag(Component.Physical);
                // Only the closing state 2 plays the gate sound; state 0 closes silently.
                if (state == 2) {
                    Entity.EmitSoundOneShot("event:/environment/dungeon/dungeon_gate_open");
                }
                break;
            case 1:
                _openAnimation.Restart();
                Entity.MaskRef.RemoveFlag(Component.Physical);
                // Receiving state 1 again while already open does not replay the sound.
                if (prevState != state) {
                    Entity.EmitSoundOneShot("event:/environment/dungeon/dungeon_gate_open");
                }
                break;
        }
    }

    public override void Update(GameTime gameTime)
    {
        base.Update(gameTime);
        if (State == 0 || State == 2)
        {
            // Resets the open animation every closed frame, so opening always starts from its
            // first frame.
            _openAnimation.Restart();
            // Example: with _closedFrame 0 and the close animation on index 4, the entity shows
            // frame 4.
            Entity.Frame = _closeAnimation.GetFrame() + _closedFrame;
            _closeAnimation.Update(Entity.Dt);
        }
        else if (State == 1)
        {
            // Resets the close animation the same way while open.
            _closeAnimation.Restart();
            Entity.Frame = _openAnimation.GetFrame() + _closedFrame;
            _openAnimation.Update(Entity.Dt);
        }
    }

    public override void BeforeRender()
    {
        // With _closedFrame 0 this is frame 1, the last index of the open animation, so the gate
        // is drawn this way once it is fully open.
        if (Entity.Frame == _closedFrame + 1)
        {
            var spriteSheet = Entity.SpriteSheet;
            var transform = Matrix.CreateScale(spriteSheet.SpriteWidth, spriteSheet.SpriteHeight,
                spriteSheet.SpriteHeight);
            // Scaled to the sprite size, turned a quarter turn about X and placed at the entity
            // position raised by the mesh Z offset.
            transform *= Matrix.CreateRotationX(-MathHelper.PiOver2);
            var worldPos = Entity.Position.ToXzy() + new Vector3(0f, 0f, Entity.MeshOffset.Z);
            transform.Translation = worldPos;

            DeferredRenderer.AddImmediateSprite(new ImmediateSprite
            {
                Texture = spriteSheet.Texture,
                MetalMap = spriteSheet.MetalMap,
                NormalMap = spriteSheet.NormalMap,
                Frame = spriteSheet.GetFrame(_closedFrame + 1),
                Color = new Vector4(1, 1, 1, 1f),
                Mesh = null,
                HasMatrix = true,
                Matrix = transform
            });
            // Hidden so the normal sprite does not draw on top of the immediate one; the else
            // branch shows it again for every other frame.
            Entity.Visible = false;
        }
        else
        {
            Entity.Visible = true;
        }

        base.BeforeRender();
    }
}
