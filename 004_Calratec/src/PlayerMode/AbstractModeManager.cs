using Calratec.CandideUI;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Shared.Combat;

namespace Calratec.PlayerMode;

/// <summary>
/// One mode of play (standard, pause, construction, vehicle, ...). The engine holds one at a time:
/// SetModeManager calls OnLeaving on the old one and OnEntering on the new one, then updates and
/// draws only the active one.
/// </summary>
public abstract class AbstractModeManager
{
    /// <summary>
    /// Set by the engine: true while this is its current mode manager.
    /// </summary>
    public bool Active;

    /// <summary>
    /// A single player game stops its world update while this mode is active.
    /// </summary>
    public bool ShouldPauseInSinglePlayer;

    /// <summary>
    /// The desktop that holds this mode's windows; a mode sets it on the UI system when entered.
    /// </summary>
    public virtual CandideDesktop CandideDesktop { get; set; }

    /// <summary>
    /// The same desktop under its other name. A mode that overrides this one keeps its own.
    /// </summary>
    public virtual CandideDesktop CalratecDesktop { get => CandideDesktop; set => CandideDesktop = value; }

    /// <summary>
    /// True while the mouse hovers an element of the UI desktop, so world clicks are ignored.
    /// </summary>
    public bool IsMouseOverGui => CandideUiSystem.IsMouseOverGui;

    public abstract void OnEntering();

    public abstract void OnLeaving();

    public abstract void Update(GameTime gameTime);

    public virtual void DrawInWorldUi(SpriteBatch batch)
    {
    }

    public virtual void DrawUI(UiRenderContext renderContext)
    {
    }

    public virtual void DrawUI(SpriteBatch batch)
    {
    }

    public virtual void DrawCursor(SpriteBatch batch)
    {
    }

    public virtual void OnPlayerDamaged(DamageResult damageResult)
    {
    }
}
