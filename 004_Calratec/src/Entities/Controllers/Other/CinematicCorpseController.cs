/*
 * Picks one random sprite-sheet cell as a cinematic corpse's fixed frame, for example 0 to 7 for a
 * 4 by 2 sheet; without a sheet the frame is left untouched.
 */
using System;
using DorleZa.Shared.Graphics;
using Microsoft.Xna.Framework;
using Shared;
using Shared.Entity.Base;

namespace Calratec.Entities.Controllers.Other;

public class CinematicCorpseController : AbstractController
{
    private int _frame;

    public override void EntityInitialize()
    {
        if (Entity.SpriteSheet == null)
        {
            return;
        }
        int maxFrame = Entity.SpriteSheet!.ColumnCount * Entity.SpriteSheet!.RowCount;
        _frame = Globals.Random.Next(0, maxFrame);
        Entity.Frame = _frame;
    }

    public override void Update(GameTime gameTime)
    {
    }
}
