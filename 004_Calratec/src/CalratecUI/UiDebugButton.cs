/*
 * A label button that is shown and enabled only while Left Alt is held and debug mode is on.
 * Update rechecks both conditions each frame after the base update runs.
 */
using Calratec.CandideUI.Components.Buttons;
using DorleZa;
using Calratec.Input;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;

namespace Calratec.CalratecUI
{
    public class UiDebugButton : CandideLabelButton
    {
        public UiDebugButton(int width) : base(60)
        {
            // It starts hidden so nothing appears before the first Update.
            Enabled = false;
            Visible = false;
        }

        public override void Update(GameTime gameTime)
        {
            base.Update(gameTime);

            if (InputManager.Down(Keys.LeftAlt) && Globals.Debug)
            {
                Enabled = true;
                Visible = true;
            }
            else
            {
                Enabled = false;
                Visible = false;
            }
        }
    }
}
