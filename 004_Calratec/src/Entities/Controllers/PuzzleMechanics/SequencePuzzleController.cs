/*
 * Client view of a sequence puzzle. The platform layout comes from the shared server helper, and
 * the initially lit set comes from the bitmask parameter "a". A SequencePuzzleMessage either
 * clears every platform or lights one, playing a 3D pressure plate sound at that platform. When a
 * lit platform completes the set, a completion sound plays. BeforeRender draws each platform
 * positioned relative to the entity.
 */
using System;
using System.Collections.Generic;
using Calratec.Graphics;
using Calratec.Sound;
using DorleZa.Shared;
using DorleZa.Shared.Graphics;
using DorleZa.Shared.Helpers;
using DorleZa.Shared.Models;
using ObteRa.Entities.ControllerSets.PuzzleMechanics;
using ObteRa.MessageModels.Entities;
using Microsoft.Xna.Framework;
using Shared.Entity.Base;

namespace Calratec.Entities.Controllers.PuzzleMechanics;

public class SequencePuzzleController : AbstractController
{
    private static readonly SpriteSheet LightPlatformSprite = Content.SpriteSheet("media/sprites/objects/sequence_platform_lightup", 16, 16);
    private List<SequencePuzzlePlatform> _platforms;

    public override void EntityInitialize()
    {
        ServerSequencePuzzleController.SetupPoints(out _platforms);

        // Bit i of "a" lights platform i; for example, 5 (binary 101) lights platforms 0 and 2. A
        // value of 0 skips the loop, and bits beyond the platform count are ignored.
        var defaultEnable = Parameters.GetInt("a");
        if (defaultEnable != 0)
        {
            for (var i = 0; i < _platforms.Count; i++)
            {
                var compareValue = 1 << i;
                if ((defaultEnable & compareValue) == compareValue)
                {
                    _platforms[i].IsActive = true;
                }
            }
        }
    }

    public override void ReceiveEntityControllerMessage(object message)
    {
        if (message is SequencePuzzleMessage puzzleMessage)
        {
            if (puzzleMessage.ResetPlatforms)
            {
                foreach (var platform in _platforms)
                {
                    platform.IsActive = false;
                }
            }
            else
            {
                // IndexOfActivatedPlatform is used directly as the list index. The sound is placed
                // at Entity.Position plus the platform position, so platform positions are offsets
                // from the entity.
                var platform = _platforms[puzzleMessage.IndexOfActivatedPlatform];
                platform.IsActive = true;
                SoundPlayer.Play3DEventOneShot("event:/environment/ancient_temple/pressure_plate", Entity.Position + platform.Position);
                // Victory is checked only after an activation, never after the initial mask or a
                // reset. The sound repeats on any later activation while every platform stays lit.
                CheckVictory();
            }
        }
        base.ReceiveEntityControllerMessage(message);
    }

    private void CheckVictory()
    {
        // Returns at the first unlit platform; with an empty list, the completion sound plays at
        // once.
        foreach (var platform in _platforms)
        {
            if (!platform.IsActive)
                return;
        }
        SoundPlayer.PlayEventOneShot("event:/environment/puzzles/puzzle_complete");
    }

    public override void BeforeRender()
    {
        foreach (var platform in _platforms)
        {
            var worldMatrix = Matrix.CreateScale(LightPlatformSprite.SpriteWidth, LightPlatformSprite.SpriteHeight, LightPlatformSprite.SpriteHeight);

            var matrix = Matrix.CreateRotationX(-MathF.PI / 2);
            Matrix.Multiply(ref worldMatrix, ref matrix, out worldMatrix);

            // The sprite is placed at Entity.Position converted with ToXzy plus the platform
            // position, raised by half the sprite height on Z.
            var translation = Entity.Position.ToXzy() + new Vector3(platform.Position.X, platform.Position.Y, platform.Position.Z + LightPlatformSprite.SpriteHeight / 2);
            worldMatrix.Translation = translation;

            DeferredRenderer.AddImmediateSprite(new ImmediateSprite
            {
                Texture = LightPlatformSprite.Texture,
                MetalMap = LightPlatformSprite.MetalMap,
                NormalMap = LightPlatformSprite.NormalMap,
                Frame = LightPlatformSprite.GetFrame(platform.IsActive ? 1 : 0),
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
