/*
 * Drives a pressure plate that can drop away: server state changes switch it between a solid
 * resting plate and a falling plate with no collider, and state 0 puts it back on its recorded
 * start spot. The start spot is captured once in EntityInitialize. Update flips a blink flag only
 * in state 3, and BeforeRender reads that flag to draw a half-transparent ghost of the plate at
 * the start spot.
 */
using DorleZa.Shared.Models;
using Microsoft.Xna.Framework;
using Calratec.Sound;
using Shared.Entity;
using Shared.Entity.Base;
using Shared.Entity.Components;
using Calratec.Graphics;

namespace Calratec.Entities.Controllers.PuzzleMechanics
{
    public class FallingPressurePlateController : AbstractController
    {
        /// <summary>
        /// The spot state 0 puts the plate back on and where the state 3 ghost is drawn; it stays
        /// Zero until EntityInitialize runs.
        /// </summary>
        private Vector3 _startPos = Vector3.Zero;
        
        public override void EntityInitialize()
        {
            _startPos = Entity.Position;
            // When the "z" parameter is present it replaces only the height, and X and Y stay the
            // entity's own.
            _startPos.Z = Parameters.GetFloat("z", _startPos.Z);
        }

        /// <summary>
        /// Toggled by Update only in state 3; cases 0, 1 and 2 of OnServerSetState clear it, so a
        /// new blink run always starts from hidden.
        /// </summary>
        private bool _blink = false;

        public override void OnServerSetState(int state)
        {
            switch (state)
            {
                // Immovable with no air friction and the collider flag set keeps it a solid plate;
                // frame 0 here differs from the resting frame 1 used by state 0.
                case 1:
                    Entity.Immovable = true;
                    Entity.AirFriction = 0;
                    Entity.MaskRef.SetFlag(Component.Collider);
                    _blink = false;
                    Entity.EmitSoundOneShot("event:/buildings/traps/falling_platform_trap");
                    Entity.Frame = 0;
                    break;
                case 0:
                    // The position is reset before the plate is made solid again, which undoes any
                    // drop from state 2.
                    Entity.Position = _startPos;
                    Entity.Immovable = true;
                    Entity.AirFriction = 0;
                    Entity.MaskRef.SetFlag(Component.Collider);
                    _blink = false;
                    Entity.Frame = 1;
                    break;
                case 2:
                    _blink = false;
                    // Letting the entity move, giving it air friction and removing the collider
                    // flag lets it drop without blocking anything while it falls.
                    Entity.Immovable = false;
                    Entity.AirFriction = 1;
                    Entity.MaskRef.RemoveFlag(Component.Collider);
                    break;
                case 3:
                    break;
            }

            base.OnServerSetState(state);
        }

        public override void Update(GameTime gameTime)
        {
            if (State == 3)
            {
                // Timer is the controller's own timer, advanced by the entity's frame delta; at
                // 0.03 s per flip the ghost shows for one 0.03 s slice in every 0.06 s.
                Timer += Entity.Fdt;
                if (Timer > 0.03f)
                {
                    _blink = !_blink;
                    Timer = 0;
                }
            }
        }

        public override void BeforeRender()
        {
            // The sprite is drawn at the start spot, not the entity's current position, with alpha
            // 0.5 and the entity's current frame and mesh, so the empty spot flickers for as long
            // as state 3 lasts.
            if (State == 3 && _blink)
            {
                // Without a sprite sheet there is no frame or texture to draw.
                if (Entity.SpriteSheet == null)
                    return;
                DeferredRenderer.AddImmediateSprite(new ImmediateSprite
                {
                    Angle = 0,
                    CalculateNormalMatrix = false,
                    Color = new Vector4(Vector3.One, 0.5f),
                    FlashColor = Vector4.Zero,
                    Depth = 0,
                    Flip = false,
                    Frame = Entity.SpriteSheet.GetFrame(Entity.Frame),
                    HasMatrix = false,
                    Matrix = new Matrix(),
                    Highlight = 0,
                    Mesh = Entity.EntityMesh != null ? new EntityMesh(Entity.EntityMesh) : null,
                    MeshOffset = Entity.MeshOffset,
                    MetalMap = Entity.SpriteSheet.MetalMap,
                    NoShadows = false,
                    NormalMap = Entity.SpriteSheet.NormalMap,
                    Old = false,
                    OnlyShadows = false,
                    Position = _startPos,
                    SpriteSheetOffset = Entity.SpriteSheet.Offset,
                    Texture = Entity.SpriteSheet.Texture,
                    UsePositionBasedUv = false,
                });
            }
        }

        public override void OnInteract(EntityWrapper otherEntity)
        {
            base.OnInteract(otherEntity);
        }
    }
}
