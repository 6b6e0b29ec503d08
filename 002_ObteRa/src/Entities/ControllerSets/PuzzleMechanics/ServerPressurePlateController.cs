/*
 * Server-side pressure plate that every 0.2 seconds looks for other entities in a 32 by 32 square
 * around itself and writes 1 or 0 into the world model under its activation id. Values are written
 * only when occupancy changes, and the world model found at world load must exist before either
 * write.
 */
using DorleZa.Shared.Attributes;
using DorleZa.Shared.Models;
using DorleZa.Shared.Serialization.Attributes;
using ObteRa.Models.Worlds;
using Microsoft.Xna.Framework;
using Shared.Entity;
using Shared.Entity.Base;

namespace ObteRa.Entities.ControllerSets.PuzzleMechanics;

[ControllerParameter("activation_id", "123")]
public class ServerPressurePlateController : AbstractController
{
    [Unmanaged] private WorldModel? _worldModel;

    private string _plateName = null!;

    /// <summary>
    /// Shared by every plate instance and cleared before each query, so its contents hold only for
    /// the current check.
    /// </summary>
    private static readonly List<EntityWrapper> EntityWrappersReuseList = [];

    public override void EntityInitialize()
    {
        _plateName = Parameters.GetString("activation_id", "123");

        State = States.Off;
    }

    public override void WorldLoad()
    {
        ServerGameState.Worlds.TryGetValue(Entity.System.WorldId, out _worldModel);
    }

    private bool _canToggleOn = true;
    private bool _plateOn;
    private bool _canToggleOff;

    private float _checkPlateTimer = 0.2f;

    public override void Update(GameTime gameTime)
    {
        _checkPlateTimer -= Entity.Fdt;

        if (_checkPlateTimer <= 0f)
        {
            _checkPlateTimer = 0.2f;

            EntityWrappersReuseList.Clear();

            // The square reaches 16 units on each side of the plate, e.g. at (100, 50) it covers x
            // 84 to 116 and y 34 to 66.
            Entity.System.GetEntitiesInRectangleArea(
                new RectangleF(
                    Entity.Position2.X - 16f,
                    Entity.Position2.Y - 16f,
                    32,
                    32
                ),
                EntityWrappersReuseList
            );

            // The plate lies inside its own square, so without this it would count itself and
            // never turn off.
            EntityWrappersReuseList.Remove(Entity);

            if (EntityWrappersReuseList.Count > 0)
            {
                // An unchanged state returns here, which also skips base.Update on that check
                // frame.
                if (_plateOn)
                {
                    return;
                }

                TurnOn();
            }
            else
            {
                if (!_plateOn)
                {
                    return;
                }

                TurnOff();
            }
        }

        base.Update(gameTime);
    }

    public void TurnOn()
    {
        _worldModel.Set(_plateName, 1);
        _plateOn = true;
        State = States.On;

        _canToggleOff = true;
        _canToggleOn = false;
    }

    public void TurnOff()
    {
        _worldModel.Set(_plateName, 0);
        _plateOn = false;
        State = States.Off;

        _canToggleOn = true;
        _canToggleOff = false;
    }

    public class States
    {
        public const int Off = 0;
        public const int On = 1;
    }
}
