/*
 * Client view of a path memory puzzle board. Platforms are created by the shared server helper and
 * then lit from numeric parameter keys and from SequencePuzzleMessage updates. State 3, or a
 * message with PuzzleFailed set, switches every platform to the failure frame. BeforeRender draws
 * each platform as a flat sprite through the deferred renderer.
 */
using System;
using System.Collections.Generic;
using Calratec.Graphics;
using DorleZa.Shared;
using DorleZa.Shared.Graphics;
using DorleZa.Shared.Helpers;
using DorleZa.Shared.Models;
using ObteRa.Entities.ControllerSets.PuzzleMechanics;
using ObteRa.MessageModels.Entities;
using Microsoft.Xna.Framework;
using Shared.Entity.Base;

namespace Calratec.Entities.Controllers.PuzzleMechanics;

public class PathMemoryPuzzleController : AbstractController
{
    private static readonly SpriteSheet LightPlatformSprite = Content.SpriteSheet("media/sprites/objects/sequence_platform_lightup", 16, 16);
    private List<SequencePuzzlePlatform> _platforms;
    private bool _puzzleFailed = false;

    public override void EntityInitialize()
    {
        // Board dimensions come from "tile_width" and "tile_height", each defaulting to 6.
        var size = Parameters.GetInt("tile_width", 6);
        var height = Parameters.GetInt("tile_height", 6);

        // The last out value is discarded. Platform positions are later drawn as world
        // coordinates, with no Entity.Position added.
        ServerPathMemoryPuzzleController.SpawnBoard(out _platforms, size, height, Entity.Position, out _);
    }

    public override void OnServerSetState(int state)
    {
        base.OnServerSetState(state);
        
        // This check runs after base.OnServerSetState. It only ever sets _puzzleFailed; clearing
        // it is left to a message.
        if (State == 3)
        {
            _puzzleFailed = true;
        }
        
        // Each parameter key that parses as a non-negative integer lights the platform at that
        // index. Keys such as "tile_width" parse to -1 and are skipped, while a key "4" lights
        // _platforms[4]. Platforms are never unlit here.
        foreach (var (key, _) in Parameters.Dictionary)
        {
            var index = key.ParseInt(-1);
            if (index < 0)
                continue;
            _platforms[index].IsActive = true;
        }
    }

    public override void ReceiveEntityControllerMessage(object message)
    {
        if (message is SequencePuzzleMessage puzzleMessage)
        {
            _puzzleFailed = puzzleMessage.PuzzleFailed;

            // A reset clears every platform. Otherwise, a negative index leaves that side
            // unchanged, so one message can light one platform and unlight another.
            if (puzzleMessage.ResetPlatforms)
            {
                foreach (var platform in _platforms)
                {
                    platform.IsActive = false;
                }
            }
            else
            {
                if (puzzleMessage.IndexOfActivatedPlatform >= 0)
                    _platforms[puzzleMessage.IndexOfActivatedPlatform].IsActive = true;
                if (puzzleMessage.IndexOfDeactivatedPlatform >= 0)
                    _platforms[puzzleMessage.IndexOfDeactivatedPlatform].IsActive = false;
            }
        }
        base.ReceiveEntityControllerMessage(message);
    }

    public override void BeforeRender()
    {
        foreach (var platform in _platforms)
        {
            // Failure overrides everything with frame 2; otherwise active platforms use frame 1
            // and inactive ones frame 0.
            var frame = _puzzleFailed ? LightPlatformSprite.GetFrame(2) : LightPlatformSprite.GetFrame(platform.IsActive ? 1 : 0);

            // The sprite is scaled to its pixel size, then rotated -π/2 about X so it lies flat.
            // It is raised by half the sprite height on Z above the platform position.
            var worldMatrix = Matrix.CreateScale(LightPlatformSprite.SpriteWidth, LightPlatformSprite.SpriteHeight, LightPlatformSprite.SpriteHeight);

            var matrix = Matrix.CreateRotationX(-MathF.PI / 2);
            Matrix.Multiply(ref worldMatrix, ref matrix, out worldMatrix);

            var translation = new Vector3(platform.Position.X, platform.Position.Y, platform.Position.Z + LightPlatformSprite.SpriteHeight / 2);
            worldMatrix.Translation = translation;

            DeferredRenderer.AddImmediateSprite(new ImmediateSprite
            {
                Texture = LightPlatformSprite.Texture,
                MetalMap = LightPlatformSprite.MetalMap,
                NormalMap = LightPlatformSprite.NormalMap,
                Frame = frame,
                Color = new Vector4(1),
                Mesh = null,
                HasMatrix = true,
                Matrix = worldMatrix,
                OnlyShadows = false,
            });
        }
        
        base.BeforeRender();
    }
}
