/*
 * Combines up to four world-model values into activated_flag on every Update, acting as an AND. A
 * configured name counts as set only when its value is exactly 1, and an empty name counts as set.
 * The result is written as 1 or 0 on every frame, not only when it changes, so any other value
 * written to activated_flag is overwritten on the next tick.
 */
using DorleZa.Shared.Attributes;
using ObteRa.Entities.Controllers;
using ObteRa.Helpers;
using ObteRa.Models.Worlds;
using ObteRa.ServerServices;
using Microsoft.Xna.Framework;
using Shared.Constants;
using Shared.Entity;
using Shared.Entity.Base;
using DorleZa.Shared.Serialization.Attributes;

namespace ObteRa.Entities.ControllerSets.PuzzleMechanics;

[ControllerParameter("flag1", "")]
[ControllerParameter("flag2", "")]
[ControllerParameter("flag3", "")]
[ControllerParameter("flag4", "")]
[ControllerParameter("activated_flag", "123")]
public class ServerMultipleFlagsToFlagController : AbstractController
{ 
    [Unmanaged] WorldModel _worldModel;

    string _flag1;
    string _flag2;
    string _flag3;
    string _flag4;

    bool _flag1On;
    bool _flag2On;
    bool _flag3On;
    bool _flag4On;
    
    string _activatedFlag;

    public override void EntityInitialize()
    {
        // The null checks in CheckFlag depend on unconfigured names arriving as null from these
        // reads.
        _flag1 = Parameters.GetStringNullIfEmpty("flag1", null);
        _flag2 = Parameters.GetStringNullIfEmpty("flag2", null);
        _flag3 = Parameters.GetStringNullIfEmpty("flag3", null);
        _flag4 = Parameters.GetStringNullIfEmpty("flag4", null);
        
        _activatedFlag = Parameters.GetStringNullIfEmpty("activated_flag", null);
    }
    
    /// <inheritdoc />
    public override void WorldLoad()
    {
        ServerGameState.Worlds.TryGetValue(Entity.System.WorldId, out _worldModel);
    }

    /// <summary>
    /// Numbers outside 1 to 4 leave every cached result unchanged. Example: if flag1 is named and
    /// holds 2, _flag1On becomes false.
    /// </summary>
    private void CheckFlag(int flag)
    {
        switch (flag)
        {
            case 1:
                if (_flag1 == null)
                { // if _flag1 is empty it counts as set
                    _flag1On = true;
                    return;
                }
                _flag1On = _worldModel.Get(_flag1) == 1;
                break;
            case 2:
                if (_flag2 == null)
                { // if _flag2 is empty it counts as set
                    _flag2On = true;
                    return;
                }
                _flag2On = _worldModel.Get(_flag2) == 1;
                break;
            case 3:
                if (_flag3 == null)
                { // if _flag3 is empty it counts as set
                    _flag3On = true;
                    return;
                }
                _flag3On = _worldModel.Get(_flag3) == 1;
                break;
            case 4:
                if (_flag4 == null)
                { // if _flag4 is empty it counts as set
                    _flag4On = true;
                    return;
                }
                _flag4On = _worldModel.Get(_flag4) == 1;
                break;
        }
    }

    public override void Update(GameTime gameTime)
    {
        // Without activated_flag nothing is computed or written.
        if (_activatedFlag == null) { return; }

        if (_worldModel == null)
        {
            // A failed lookup in WorldLoad is retried here on each frame until the world is found.
            if (!ServerGameState.Worlds.TryGetValue(Entity.System.WorldId, out _worldModel))
            {
                return;
            }
        }

        CheckFlag(1);
        CheckFlag(2);
        CheckFlag(3);
        CheckFlag(4);

        // Example: flag1 and flag2 named and both 1, with flag3 and flag4 empty, gives all four
        // true and writes 1. With every name empty it always writes 1.
        if (_flag1On && _flag2On && _flag3On && _flag4On)
        {
            _worldModel.Set(_activatedFlag, 1);
        } else {
            _worldModel.Set(_activatedFlag, 0);
        } 
    }
}
