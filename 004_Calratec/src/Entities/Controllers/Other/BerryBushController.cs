/*
 * Shows a berry bush whose sprite row comes from its berry type. Initialization picks a random
 * frame in that row. Interaction, or server state 1, drops the wall flag and switches to frame 0.
 */
using System;
using ObteRa.Entities.ControllerSets;
using DorleZa.Shared;
using DorleZa.Shared.Attributes;
using Microsoft.Xna.Framework;
using Shared.Data;
using Shared.Entity;
using Shared.Entity.Components;
using Shared.Models.Items;
using Shared.Entity.Base;

namespace Calratec.Entities.Controllers.Other;

public class BerryBushController : AbstractController
{
    public BerryBush.BerryType BerryType;
    public int BerryRow;

    public override void EntityInitialize()
    {
        BerryType = Parameters.GetEnum("berry", BerryBush.BerryType.Empty);
        BerryRow = (int)BerryType;
        Entity.Frame = GetBerryFrame();
    }

    public override void OnServerSetState(int state)
    {
        base.OnServerSetState(state);
        
        if (state == 1)
        {
            Entity.MaskRef.RemoveFlag(Shared.Entity.Components.Component.Wall);
            Entity.Frame = 0;
            return;
        }
    }

    /// <summary>
    /// Random.Next excludes its upper bound, so picks range over one full row, and any multiple of
    /// 3 is rolled again. With 4 columns and row 2, the range is 8 to 11 and 9 is rejected.
    /// </summary>
    private int GetBerryFrame()
    {
        //Select A Random Frame The Berry Bush
        int columnMaxIndex = Entity.SpriteSheet.ColumnCount;
        int rowMaxIndex = BerryRow;
        int firstFrame = (columnMaxIndex * rowMaxIndex);
        int lastFrame = (columnMaxIndex * rowMaxIndex) + (columnMaxIndex);

        int frame = Globals.Random.Next(firstFrame, lastFrame);
        if (frame % 3 == 0)
        {
            frame = GetBerryFrame();
        }
        
        return frame;
    }

    public override void OnInteract(EntityWrapper otherEntity)
    {
        Entity.MaskRef.RemoveFlag(Shared.Entity.Components.Component.Wall);
        Entity.Frame = 0;
        return;
    }
}
