/*
 * Renders a fruit spawner and toggles its navigation collision from the server state. States 1 to
 * 4 set the Navigation flag and draw one of four frames from the next row of the sheet. Any other
 * state clears the flag, removes the entity from its collision group and draws nothing in
 * BeforeRender.
 */
using Calratec.Graphics;
using Calratec.Multiplayer;
using Shared.Entity;
using Shared.Entity.Base;
using Shared.Entity.Components;
using DorleZa.Shared.Graphics;
using Microsoft.Xna.Framework;

namespace Calratec.Entities.Controllers.Other;

public class FruitSpawnerController : AbstractController
{
    public override void EntityInitialize()
    {
        // Cleared at init; only a server state from 1 to 4 sets it again.
        Entity.MaskRef.RemoveFlag(Component.Navigation);
    }
    public override void Update(GameTime gameTime)
    {
        base.Update(gameTime);
    }

    public override void OnServerSetState(int state)
    {
        base.OnServerSetState(state);

        switch (state)
        {
            case 1:
            case 2:
            case 3:
            case 4:
                {
                    EnableCollision();
                    break;
                }
            default:
                {
                    DisableCollision();
                    break;
                }
        }
        
    }

    public override void BeforeRender()
    {
        SpriteSheet sheet = Entity.SpriteSheet;
        var frame = 0;

        switch (State)
        {
            case 1:
            {
                frame = 0;
                break;
            }
            case 2:
            {
                frame = 1;
                break;
            }
            case 3:
            {
                frame = 2;
                break;
            }
            case 4:
            {
                frame = 3;
                break;
            }
            default:
            {
                return;
            }
        }

        // Adding ColumnCount moves to the same column one row down: with 4 columns, state 3 draws
        // frame 6.
        frame += sheet.ColumnCount;
        var pivotOffset = new Vector3(15.5f, -9, -6.5f);
        DeferredRenderer.DrawSprite(Entity.Position, sheet, frame, 0, 2, pivotOffset);
    }

    private void DisableCollision()
    {
        Entity.MaskRef.RemoveFlag(Component.Navigation);
        Entity.System.CollisionGroup.RemoveEntity(Entity);
    }

    private void EnableCollision()
    {
        // Sets only the Navigation flag and does not touch the collision group.
        Entity.MaskRef.SetFlag(Component.Navigation);
    }
}
