using DorleZa.Shared.Attributes;
using DorleZa.Shared.Models;
using DorleZa.Shared.Serialization.Attributes;
using Microsoft.Xna.Framework;
using ObteRa.Models.Worlds;
using ObteRa.ServerServices;
using Shared.Entity;
using Shared.Entity.Base;

namespace ObteRa.Entities.ControllerSets.PuzzleMechanics;

/// <summary>
/// Server side of the sequence puzzle: a row of platforms that are lit by stepping on them in
/// their order (those lit from the start by the "a" bitmask count as stepped on). A step on a later
/// platform puts them all out and the puzzle starts over; once all are lit, the world flag named
/// by "activation_id" is set, as a pressure plate sets it.
/// </summary>
[ControllerParameter("activation_id", "123")]
public class ServerSequencePuzzleController : AbstractController
{
    public const int PlatformCount = 5;
    public const float PlatformSpacing = 24f;

    [Unmanaged] private WorldModel? _worldModel;
    private List<SequencePuzzlePlatform> _platforms = null!;
    private int _startActive;
    private static readonly List<EntityWrapper> EntityWrappersReuseList = [];

    /// <summary>
    /// The platforms, from the puzzle's position: a row, west to east, in the order they are
    /// stepped on.
    /// </summary>
    public static void SetupPoints(out List<SequencePuzzlePlatform> platforms)
    {
        platforms = new List<SequencePuzzlePlatform>(PlatformCount);
        for (int i = 0; i < PlatformCount; i++)
        {
            platforms.Add(new SequencePuzzlePlatform { Position = new Vector3((i - (PlatformCount - 1) / 2f) * PlatformSpacing, 0, 0) });
        }
    }

    public override void EntityInitialize()
    {
        SetupPoints(out _platforms);
        _startActive = Parameters.GetInt("a");
        SetStartPlatforms();
    }

    public override void WorldLoad()
    {
        ServerGameState.Worlds.TryGetValue(Entity.System.WorldId, out _worldModel);
    }

    public override void Update(GameTime gameTime)
    {
        for (int i = 0; i < _platforms.Count; i++)
        {
            SequencePuzzlePlatform platform = _platforms[i];
            bool wasOn = platform.PlayerOnPlatform;
            EntityWrappersReuseList.Clear();
            Entity.System.GetEntitiesInRectangleArea(new RectangleF(Entity.Position2.X + platform.Position.X - 8, Entity.Position2.Y + platform.Position.Y - 8, 16, 16), EntityWrappersReuseList);
            EntityWrappersReuseList.Remove(Entity);
            platform.PlayerOnPlatform = EntityWrappersReuseList.Count > 0;
            if (wasOn || !platform.PlayerOnPlatform || platform.IsActive)
            {
                continue;
            }

            if (_platforms.FindIndex(p => !p.IsActive) == i)
            {
                platform.IsActive = true;
                Send(new SequencePuzzleMessage { IndexOfActivatedPlatform = i });
                if (_platforms.TrueForAll(p => p.IsActive))
                {
                    _worldModel.Set(Parameters.GetString("activation_id", "123"), 1);
                }
            }
            else
            {
                SetStartPlatforms();
                Send(new SequencePuzzleMessage { ResetPlatforms = true, PuzzleFailed = true });
            }
        }

        base.Update(gameTime);
    }

    private void SetStartPlatforms()
    {
        for (int i = 0; i < _platforms.Count; i++)
        {
            _platforms[i].IsActive = (_startActive & (1 << i)) != 0;
        }
    }

    private void Send(SequencePuzzleMessage message)
    {
        EntityServerService.SendEntitiesControllerMessage(Entity, message);
    }
}
