/*
 * Input controller contract: Update with each frame's GameTime, and Deactivate.
 */
using Microsoft.Xna.Framework;

namespace Calratec.Input;

public interface IInputController
{
    void Deactivate();
    void Update(GameTime gameTime);
}
