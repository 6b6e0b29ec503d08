/*
 * Renders the entity as a mesh whose scale, rotation and frame are edited live through ImGui.
 * BeforeRender rebuilds the mesh transform every frame from the public fields, so slider changes
 * show immediately.
 */
using Calratec.GameModels;
using DorleZa.Shared.Attributes;
using DorleZa.Shared.Helpers;
using ImGuiNET;
using Microsoft.Xna.Framework;
using Shared.Entity.Base;
using Shared.Entity.Components;

namespace Calratec.Entities.Controllers.Other
{
    public class TestPbrController : AbstractController
    {
        public float RotX;
        public float RotY;
        public float WidthX;
        public float WidthY;
        public float Height;
        public int Frame;

        public override void EntityInitialize()
        {
            // These defaults equal the divisors in BeforeRender, so the initial scale is 1 on
            // every axis.
            WidthX = 18f;
            WidthY = 18f;
            Height = 19f;
        }

        public override void Update(GameTime gameTime)
        {
            
        }

        public override void BeforeRender()
        {
            Entity.Frame = Frame;
            Entity.SetFlag(Component.RenderMesh);
            // Scale is relative to 18 by 18 by 19, so WidthX 36 doubles the X axis. Rotation
            // fields are divided by 1000, so a value of 1000 means one radian. RotX drives the Z
            // rotation. The product applies scale first, then the Z rotation, then the Y rotation.
            var scaleMatrix = Microsoft.Xna.Framework.Matrix.CreateScale(WidthX / 18f, WidthY / 18f, Height / 19f);
            var rotationZMatrix = Microsoft.Xna.Framework.Matrix.CreateRotationZ(RotX / 1000f);
            var rotationYMatrix = Microsoft.Xna.Framework.Matrix.CreateRotationY(RotY / 1000f);
            Entity.MeshTransformMatrix = scaleMatrix * rotationZMatrix * rotationYMatrix;
        }

        public override void CreateImGui()
        {
            // Reloads the entity's sprite sheet from content.
            if (ImGui.Button("Reload Spritesheet"))
            {
                DorleZa.Shared.Content.ReloadSpriteSheet(Entity.SpriteSheet);
            }
            ImGui.DragFloat("Scale X", ref WidthX);
            ImGui.DragFloat("Scale Y", ref WidthY);
            ImGui.DragFloat("Scale Z", ref Height);
            ImGui.DragFloat("Rot X", ref RotX);
            ImGui.DragFloat("Rot Y", ref RotY);
            // Frame is copied to Entity.Frame in BeforeRender.
            ImGui.DragInt("Frame", ref Frame);
        }
    }
}
