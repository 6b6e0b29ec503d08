/*
 * Holds the data for drawing cliffs and pits: a sprite sheet, a table of frame patterns, and a map
 * from sheet frames to vertex sets. One constructor makes a plain cliff that can also apply
 * another set's rule. The other makes a pit with its own bottom sheet and mesh offset.
 * MultiTilePattern turns a tile's coordinates into one frame from its candidate list, using the
 * chosen mode.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using DorleZa.Shared.Graphics;
using DorleZa.Shared.Helpers;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Shared.Models;

namespace Calratec.World.AutoTile
{
public class AutoTileCliffSet
{
    public readonly SpriteSheet Sprite;

    public readonly MultiTilePattern[] DiagonalRuleLookup;
    /// <summary>
    /// Translates from A spritesheet frame to a 3d object
    /// </summary>
    public int[] TilesheetFrameToMeshLookup;
    public Vector3[][] Vertices;

    public readonly Vector3 MeshOffset;
    public readonly bool PitLike;
    public readonly bool DrawBordersOnTopOfPit;
    public readonly WorldTile.StructureType? ConnectWith;
    public readonly WorldTile.StructureType[] ConnectWithExtra;
    /// <summary>
    /// Applies cliff rule along with another AutoTileCliffSet.
    /// </summary>
    public readonly AutoTileCliffSet AlsoApplyRule;
    public readonly WorldTile.StructureType AlsoApplyRuleStructureType;
    public readonly SpriteSheet PitBottomSheet;
    public readonly int[] PitBottomFrames;
    public readonly int CliffHeight = 2;
    public readonly bool PartialTileCliffs = false;


    public AutoTileCliffSet(SpriteSheet sprite, MultiTilePattern[] diagonalRuleLookup, int[] tilesheetFrameToMeshLookup, Vector3[][] vertices, WorldTile.StructureType? connectWith = null, WorldTile.StructureType[] connectWithExtra = null, AutoTileCliffSet alsoApplyRule = null, WorldTile.StructureType? alsoApplyRuleStructureType = null, int cliffHeight = 2)
    {
        Sprite = sprite;
        DiagonalRuleLookup = diagonalRuleLookup;
        TilesheetFrameToMeshLookup = tilesheetFrameToMeshLookup;
        Vertices = vertices;
        PitBottomFrames = null;
        CliffHeight = cliffHeight;
        ConnectWith = connectWith;
        ConnectWithExtra = connectWithExtra;
        AlsoApplyRule = alsoApplyRule;
        // A missing structure type becomes the enum's default value rather than staying null.
        AlsoApplyRuleStructureType = alsoApplyRuleStructureType.GetValueOrDefault();
    }

    public AutoTileCliffSet(SpriteSheet sprite, MultiTilePattern[] diagonalRuleLookup, int[] tilesheetFrameToMeshLookup, Vector3[][] vertices, Vector3 meshOffset, SpriteSheet pitBottomSheet, int[] pitBottomFrames, bool drawBordersOnTopOfPit = true, int cliffHeight = 2, bool partialTileCliffs = false, WorldTile.StructureType? connectWith = null, WorldTile.StructureType[] connectWithExtra = null)
    {
        Sprite = sprite;
        DiagonalRuleLookup = diagonalRuleLookup;
        TilesheetFrameToMeshLookup = tilesheetFrameToMeshLookup;
        Vertices = vertices;
        PitBottomFrames = pitBottomFrames;
        CliffHeight = cliffHeight;
        MeshOffset = meshOffset;
        PitBottomSheet = pitBottomSheet;
        PitLike = true;
        DrawBordersOnTopOfPit = drawBordersOnTopOfPit;
        PartialTileCliffs = partialTileCliffs;
        ConnectWith = connectWith;
        ConnectWithExtra = connectWithExtra;
    }

    /// <summary>
    /// The copy is built through the pit constructor, so it is PitLike and carries no
    /// ConnectWithExtra, AlsoApplyRule or AlsoApplyRuleStructureType.
    /// </summary>
    public AutoTileCliffSet GetCopyThatConnectsWith(WorldTile.StructureType structureType)
    {
        return new AutoTileCliffSet(
            Sprite, 
            DiagonalRuleLookup, 
            TilesheetFrameToMeshLookup, 
            Vertices, 
            MeshOffset, 
            PitBottomSheet, 
            PitBottomFrames, 
            DrawBordersOnTopOfPit, 
            CliffHeight, 
            PartialTileCliffs, 
            connectWith: structureType
        );
    }
}

public readonly struct MultiTilePattern
{
    public readonly MultiTilePattern.Mode PatternMode;
    public readonly int[] Frames;

    public MultiTilePattern()
    {
        PatternMode = Mode.None;
        Frames = null;
    }

    public MultiTilePattern(int frame)
    {
        PatternMode = Mode.Random;
        Frames = [frame];
    }

    public MultiTilePattern(Mode patternMode, int[] frames)
    {
        PatternMode = patternMode;
        Frames = frames;
    }

    /// <summary>
    /// Turns weights into repeated entries by multiplying each weight by the largest denominator of
    /// any fractional part and adding the frame that many times, rounded up. For example, weights 1
    /// and 0.5 give denominator 2, so the first frame appears twice and the second once.
    /// </summary>
    public MultiTilePattern(Mode patternMode, (int Frame, float Weight)[] frames)
    {
        PatternMode = patternMode;

        // Find highest leftover denominator
        int largestDenominator = 1;
        foreach (var (frame, unscaledWeight) in frames)
        {
            // Weights of zero or below set no denominator, and they add no entries later because
            // their count is not positive.
            if (unscaledWeight <= 0)
                continue;

            float fracPart = unscaledWeight % 1;
            if (fracPart == 0)
                continue;

            int denominator = (int)Math.Round(1.0f / fracPart);
            // Caps the denominator at 64, so a weight like 0.01, which would ask for 100, cannot
            // inflate the list.
            if (denominator >= 64) // safeguard!
                denominator = 64;

            if (denominator > largestDenominator)
                largestDenominator = denominator;
        }

        // Scale up weights
        List<int> frameList = [];
        foreach (var (frame, unscaledWeight) in frames)
        {
            float count = unscaledWeight * largestDenominator;
            for (int i = 0; i < count; i++)
            {
                frameList.Add(frame);
            }
        }

        // Shuffle the result array
        int[] shuffled = [.. frameList];
        // Spreads equal frames through the list instead of leaving them grouped, which matters for
        // modes that index by position.
        RandomHelper.Shuffle(shuffled, Globals.ParticleRandom);

        Frames = shuffled;
    }


    /// <summary>
    /// Every mode except None indexes Frames, so Frames must be non-null and non-empty there.
    /// Expects non-negative x and y.
    /// </summary>
    public int GetFrame(int x, int y)
    {
        if (PatternMode == Mode.None)
            return 0;

        if (PatternMode == Mode.Random)
        {
            if (Frames.Length == 1)
                return Frames[0];

            return Frames[TileRandomHelper.Instance.Next(Frames.Length, x, y)];
        }

        if (PatternMode == Mode.InOrderXy)
        {
            // Steps one frame per diagonal: (2,3) and (4,1) both give index 5 modulo the count.
            return Frames[(x + y) % Frames.Length];
        }

        if (PatternMode == Mode.BigTiles33)
        {
            // Tiles a 3x3 block and needs at least nine frames. For example, x=4, y=5 gives 1 +
            // 3*2 = 7.
            return Frames[(x % 3) + (3 * (y % 3))];
        }

        if (PatternMode == Mode.RandomXy6)
        {
            // Chooses a pair of frames from the shared table using x/2 + y/2, then picks within
            // the pair by the parity of x + y. For example, x=5, y=2 reads entry 3, and if that
            // entry is 2 the index is 4 + 1 = 5.
            int randomRows = RandomTilePattern.RandomXy6[((x / 2) + (y / 2)) % RandomTilePattern.RandomXy6.Length] * 2;
            var frameIndex = randomRows + ((x + y) % 2);
            return Frames[frameIndex % Frames.Length];
        }

        // Used for InOrder and any unlisted mode: cycles through the frames along x only.
        return Frames[x % Frames.Length];
    }

    public enum Mode
    {
        None = 0,
        Random = 1,
        InOrder = 2,
        InOrderXy = 3,
        BigTiles33 = 4,
        RandomXy6 = 5
    }
}
}
