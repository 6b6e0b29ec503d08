using Calratec.Database;
using Calratec.GameModels;
using Calratec.Graphics;
using Calratec.Sound;
using Calratec.Sound.AudioEvent;
using DorleZa.Shared.Graphics;
using DorleZa.Shared.Helpers;
using DorleZa.Shared.Serialization.Attributes;
using Microsoft.Xna.Framework;
using Shared.Entity.Base;
using System.Numerics;
using System.Text;
using Color = Microsoft.Xna.Framework.Color;
using Vector2 = Microsoft.Xna.Framework.Vector2;
using Vector3 = Microsoft.Xna.Framework.Vector3;
using Vector4 = Microsoft.Xna.Framework.Vector4;

namespace Calratec.Entities.Controllers.Talos
{
    // Client controller for a Talos shoulder piece. Picks the sprite frame from the server state,
    // hides the piece in state 5 and follows the parent arena offset.
    public class TalosShoulderController : AbstractController
    {
        [Unmanaged]
        public TalosArenaController Parent;
        public Vector3 BasePos;
        private int _previousState;

        public override void EntityInitialize()
        {
            // Small fixed nudge to the mesh offset. It is applied once per initialize.
            Entity.MeshOffset += new Vector3(0f, 0.1f, 0.1f);
            // Base position captured at spawn. The parent arena offset is added to it every frame.
            BasePos = Entity.Position;
        }

        public override void Update(GameTime gameTime)
        {
            // Follow the parent arena offset; without a parent, stay at the base position.
            Entity.Position = BasePos + (Parent?.BaseOffset ?? Vector3.Zero);
        }

        public override void BeforeRender()
        {
            // State 5 only hides the piece. Other states choose a frame.
            if (State == 5)
            {
                Entity.Visible = false;
            }
            else
            {
                // Server state to sprite frame. Unknown states fall back to frame 0.
                Entity.Frame = State switch
                {
                    1 => 0,
                    3 => 1,
                    4 => 2,
                    0 => 3,
                    2 => 4,
                    _ => 0
                };
            }
        }

        /// <summary>
        /// An empty tooltip, so hovering shows nothing.
        /// </summary>
        public override (string text, Color? color) GetToolTip(StringBuilder tooltipBuilder)
        {
            return (string.Empty, null);
        }
    }
}
