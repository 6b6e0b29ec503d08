/*
 * Abstract base for player states run by PlayerStateMachine. CheckCanEnter gates entry, OnEnter
 * and OnLeave bracket a stay, Update runs the state, and OnDamaged, BeforeRender and DrawInWorldUI
 * are optional empty hooks. Entity returns the controller's entity by reference, so writes through
 * it change the controller's field.
 */
using DorleZa.Shared.Serialization.Attributes;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Shared;
using Shared.Combat;
using Shared.Entity;

namespace Calratec.Entities.PlayerState;

public abstract class PlayerState {
    [Unmanaged] protected readonly PlayerController Controller;
    protected                      float            Timer;

    protected ref EntityWrapper Entity {
        get => ref Controller.Entity;
    }

    protected PlayerState(PlayerController playerController) {
        Controller = playerController;
    }

    public virtual  void OnDamaged(DamageResult damageResult) {
    }

    public abstract bool CheckCanEnter();
    public abstract void OnEnter();
    public abstract void OnLeave();

    public abstract void Update(GameTime gameTime);

    public virtual void  BeforeRender() {
    }

    public virtual void  DrawInWorldUI(SpriteBatch batch) {
    }
}
