/*
 * Picks per-entity visuals from multi-line rule text held in controller parameters. Each line has
 * the form "conditions: values", and the code acts on the line whose comma-separated conditions
 * hold. For the "texture" key, conditions are named terrain or biome checks resolved by
 * CheckCondition, and the values are frame numbers or ranges. For the "particle" and "mesh" keys,
 * conditions are frame or row numbers, and the values name debris particle entries or the base
 * doodad's extra meshes. A "copy" line redirects the lookup to the controller parameters of
 * another entity system found by GUID. Particle and mesh selection default to Entity.Frame, so
 * they see whatever frame SetVariableTexture last wrote.
 */
using Calratec.Data;
using Calratec.Database;
using Calratec.Database.Doodad;
using Calratec.GameModels;
using Calratec.Graphics;
using DorleZa.Shared.Attributes;
using DorleZa.Shared.Forms;
using DorleZa.Shared.Graphics;
using DorleZa.Shared.Helpers;
using DorleZa.Shared.Models;
using ObteRa.Models.Worlds;
using Microsoft.Xna.Framework;
using Shared.Entity;
using Shared.Entity.Base;
using Shared.Entity.Components;
using Shared.Models;
using System.Globalization;
using MTileHelper = Calratec.GameModels.Helpers.ClientWorldTileHelper;

namespace Calratec.Entities.Controllers.Other;

/// <summary>
/// These are the texture, particle and row-indexing parameters that the methods below read from
/// Parameters.
/// </summary>
[ControllerParameter("index_by_row", false)]
[ControllerParameter(typeof(TextEditorFormType), "texture")]
[ControllerParameter(typeof(TextEditorFormType), "particle")]
public abstract class VariableTextureControllerBase : AbstractController
{

    /// <summary>
    /// Writes the chosen frame straight onto the entity, so calling it again re-runs the rules
    /// against the entity's current tile and biome.
    /// </summary>
    public void SetVariableTexture(string key = "texture")
    {


        // An "override_frame" parameter bypasses the rule text entirely and leaves the sprite
        // sheet untouched.
        if (Parameters.TryGetInt("override_frame", out int f)) {
            Entity.Frame = f;
            return;

        }


        (SpriteSheet texture, int frame) = GetVariableTexture(key);
        // GetVariableTexture only ever returns the entity's current sprite sheet, so in practice
        // only the frame changes here.
        Entity.SpriteSheet = texture;
        Entity.Frame = frame;
    }
    /// <summary>
    /// Does nothing when GetMesh finds no mesh, which leaves any mesh already on the entity in
    /// place.
    /// </summary>
    public void SetVariableMesh()
    {
        var m = GetMesh("mesh");
        if (m is not { } mesh) { return; }
        // The mesh is converted before it is assigned to the entity, so the entity never receives
        // the unconverted form.
        mesh.Mesh.ConvertToTbnTexture();
        Entity.EntityMesh = mesh.Mesh;
        Entity.UsePositionBasedUvs = mesh.PositionBasedUvs;
    }

    /// <summary>
    /// Scans the rule lines in order and returns on the first line whose conditions hold and whose
    /// value parses. A line that is malformed or fails to parse logs a warning and falls through to
    /// the next line. When nothing matches, the entity's current sheet and frame come back
    /// unchanged.
    /// </summary>
    public (SpriteSheet texture, int frame) GetVariableTexture(string key = "texture", Parameters? parameters = null)
    {
        // Callers normally pass nothing. The copy branch passes another controller's parameters,
        // while Entity still refers to this entity.
        parameters ??= this.Parameters;

        // A missing or empty key means there is nothing to vary, so the current sheet and frame
        // are returned.
        if (parameters.GetStringNullIfEmpty(key) is not { } texture) { return (Entity.SpriteSheet, Entity.Frame); }

        ReadOnlySpan<char> textureSpan = texture.AsSpan();
        // With these fixed buffers, Split fills at most 32 line ranges, and the last range holds
        // any remaining text. Each line splits into at most two parts.
        Span<Range> lineRangeBuffer = stackalloc Range[32];
        Span<Range> splitLineBuffer = stackalloc Range[2];
        Span<Range> indexBuffer = stackalloc Range[16];

        int lineCount = textureSpan.Split(lineRangeBuffer, '\n', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries);


        for (int lineNumber = 0; lineNumber < lineCount; lineNumber++)
        {

            ReadOnlySpan<char> line = textureSpan[lineRangeBuffer[lineNumber]];

            // Because the buffer holds two ranges, "a:b:c" yields "a" and "b:c". A line with no
            // colon, or with an empty side, gives a count other than 2.
            int splitLineCount = line.Split(splitLineBuffer, ':', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries);

            if (splitLineCount != 2) {
                WarningHelper.Warning($"Failed to understand texture line '{line}'");
                continue;
            }

            ReadOnlySpan<char> conditions = line[splitLineBuffer[0]];
            // An empty condition list is treated as a malformed line rather than as always true.
            int conditionsCount = conditions.Split(indexBuffer, ',', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries);
            if (conditionsCount == 0) {
                WarningHelper.Warning($"Failed to understand conditions '{conditions}'");
                continue;
            }

            ReadOnlySpan<char> satisfiedCondition = default;
            bool conditionsSatisfied = false;

            // Conditions are OR-ed: the first one that CheckCondition accepts is kept, and the
            // rest are not evaluated.
            for (int i = 0; i < conditionsCount; i++)
            {
                ReadOnlySpan<char> condition = conditions[indexBuffer[i]].Trim();

                if (CheckCondition(condition))
                {
                    satisfiedCondition = condition;
                    conditionsSatisfied = true;
                    break;
                }

            }

            if (conditionsSatisfied == false) {
                continue;
            }


            ReadOnlySpan<char> indicesString = line[splitLineBuffer[1]];

            // "copy" is only honoured when it is the first satisfied condition. In "grass, copy"
            // on a grass tile, the right side is read as indices instead.
            if (satisfiedCondition.SequenceEqual("copy")) {
                if (Guid.TryParse(indicesString.Trim(), out Guid copyId)) {

                    if (DoodadDatabaseManager.EntitySystems.TryGetValue(copyId, out EntitySystem copySystem)) {

                        if (copySystem.Mask[0].HasFlags(Component.Controller) == false) {
                            WarningHelper.Warning($"Variable texture copy target entity '{copyId}' does not have a controller");
                        } else {
                            // Recursion uses the target's rule text and its index_by_row setting,
                            // but this entity's tile, id and frame. If the target's text has no
                            // match, that result is returned without trying later lines here.
                            return GetVariableTexture(key, copySystem.ControllerComponent[0].Controller.Parameters);
                        }


                    } else {
                        WarningHelper.Warning($"Failed to find variable texture copy target entity '{copyId}'");
                    }
                } else {
                    WarningHelper.Warning($"Failed to parse variable texture copy id '{indicesString}'");
                }
                // Any failure in the copy branch moves on to the next line.
                continue;
            }

            int indexCount = indicesString.Split(indexBuffer, ',', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries);
            if (indexCount == 0) {
                WarningHelper.Warning($"Failed to understand indices '{indicesString}'");
                continue;
            }

            // Chooses one comma-separated entry, using the entity id's hash as input. The result
            // indexes indexBuffer, so it must fall below indexCount.
            int randomIndex = TileRandom.RandomPositiveInt(Entity.Id.GetHashCode(), indexCount);

            ReadOnlySpan<char> indexString = indicesString[indexBuffer[randomIndex]];

            // An entry such as "2-5" is a range, and a plain "7" is a single frame.
            int dashIndex = indexString.IndexOf('-');
            int index;
            if (dashIndex != -1)
            {
                // Random range
                ReadOnlySpan<char> min = indexString[..dashIndex];
                ReadOnlySpan<char> max = indexString[(dashIndex + 1)..];

                if (int.TryParse(min, NumberStyles.Integer, CultureInfo.InvariantCulture, out int minNumber) == false)
                {
                    WarningHelper.Warning($"Failed to understand min number '{min}'");
                    continue;
                }
                if (int.TryParse(max, NumberStyles.Integer, CultureInfo.InvariantCulture, out int maxNumber) == false)
                {
                    WarningHelper.Warning($"Failed to understand max number '{max}'");
                    continue;
                }
                // For "2-5", diff is 3 and the count passed on is 4, the number of values from 2
                // through 5. Equal ends skip the random draw and use min directly.
                int diff = maxNumber - minNumber;

                index = minNumber;
                if (diff != 0)
                {

                    // The offset depends on Entity.Id and the fixed constant rather than the
                    // particle random source, so it does not vary between frames drawn from that
                    // source.
                    index += Shared.Helpers.EntityHelper.GetEntityIdBasedRandom(Entity.Id, diff + 1, 0x1488E65);


                }

            }
            else
            {

                // A non-numeric single entry skips the whole line, not just this entry.
                if (int.TryParse(indexString, NumberStyles.Integer, CultureInfo.InvariantCulture, out index) == false)
                {
                    WarningHelper.Warning($"Failed to understand index number '{indexString}'");
                    continue;
                }
            }

            // With index_by_row, the value selects a row and the current column is kept. For
            // example, with 4 columns and Frame 6, xFrame is 2, and index 3 gives 4 * 3 + 2 = 14.
            if (parameters.GetBool("index_by_row"))
            {
                int xFrame = Entity.Frame % Entity.SpriteSheet.ColumnCount;

                return (Entity.SpriteSheet, (Entity.SpriteSheet.ColumnCount * index) + xFrame);
            }

            // Reached only after a value parsed, so the first fully valid matching line wins.
            return (Entity.SpriteSheet, index);

        }

        return (Entity.SpriteSheet, Entity.Frame);
    }


    /// <summary>
    /// Answers one named condition for the texture rules. Names it does not recognise yield false
    /// silently, with no warning.
    /// </summary>
    bool CheckCondition(ReadOnlySpan<char> condition)
    {
        // These two hold in every world type, so a "default" line works even outside regions. It
        // should come last, or it will shadow the lines after it.
        if (condition.SequenceEqual("default") || condition.SequenceEqual("copy"))
        {
            return true;
        }

        // Every terrain and biome name depends on region tile and biome data, so in any other
        // world type they are all false.
        if (GameState.CurrentWorld.Type != WorldModel.WorldType.Region) {
            return false;
        }


        switch (condition) {
            // Terrain
            case "grass" or "short_grass":
            {
                WorldTile? tile = MTileHelper.GetEntityWorldTile(GameState.WorldTiles, Entity);
                // The property pattern is false when no tile is found, so a missing tile counts as
                // "not grass" rather than an error.
                return tile is { Ground: WorldTile.GroundType.Grass };

            }
            case "tall_grass":
            {

                WorldTile? tile = MTileHelper.GetEntityWorldTile(GameState.WorldTiles, Entity);
                return tile is { Ground: WorldTile.GroundType.TallGrass };

            }
            case "green_grass":
            {
                WorldTile? tile = MTileHelper.GetEntityWorldTile(GameState.WorldTiles, Entity);
                return tile is { Ground: WorldTile.GroundType.Grass or WorldTile.GroundType.TallGrass };
            }
            case "sand":
            {
                WorldTile? tile = MTileHelper.GetEntityWorldTile(GameState.WorldTiles, Entity);

                return tile is { Ground: WorldTile.GroundType.Sand or WorldTile.GroundType.ColdSand };

            }
            case "burnt_grass":
            {
                WorldTile? tile = MTileHelper.GetEntityWorldTile(GameState.WorldTiles, Entity);
                return tile is { Ground: WorldTile.GroundType.BurntGrass };
            }
            case "basalt":
            {
                WorldTile? tile = MTileHelper.GetEntityWorldTile(GameState.WorldTiles, Entity);
                return tile is { Ground: WorldTile.GroundType.Basalt or WorldTile.GroundType.BasaltBoulderField or WorldTile.GroundType.BasaltFissures };

            }
            case "low_basalt":
            {
                WorldTile? tile = MTileHelper.GetEntityWorldTile(GameState.WorldTiles, Entity);
                return tile is { Ground: WorldTile.GroundType.BasaltBoulderField };
            }
            case "dry_grass":
            {
                WorldTile? tile = MTileHelper.GetEntityWorldTile(GameState.WorldTiles, Entity);
                // This relies on the GroundType declaration order: it accepts values from
                // GreenGrassDry up to, but not including, TallGrassDry. any_dry_grass below widens
                // it to include TallGrassDry.
                return tile is { Ground: >= WorldTile.GroundType.GreenGrassDry and < WorldTile.GroundType.TallGrassDry };

            }
            case "dry_tall_grass":
            {
                WorldTile? tile = MTileHelper.GetEntityWorldTile(GameState.WorldTiles, Entity);
                return tile is { Ground: WorldTile.GroundType.TallGrassDry };

            }
            case "any_dry_grass":
            {
                WorldTile? tile = MTileHelper.GetEntityWorldTile(GameState.WorldTiles, Entity);
                return tile is { Ground: >= WorldTile.GroundType.GreenGrassDry and <= WorldTile.GroundType.TallGrassDry };

            }
            case "desert_dry_grass":
            {
                WorldTile? tile = MTileHelper.GetEntityWorldTile(GameState.WorldTiles, Entity);
                // Both the tile and the biome must resolve. Only GrassDry or TallGrassDry ground
                // inside "biome:desert" passes.
                if (tile is null) { return false; }
                string? biomeId = MTileHelper.GetEntityBiomeId(GameState.BiomeIds, Entity);
                if (biomeId is null) { return false; }
                return biomeId == "biome:desert" && tile is { Ground: WorldTile.GroundType.GrassDry or WorldTile.GroundType.TallGrassDry };
            }

            // Biome
            case "dry_plains":
            {
                // Biome conditions compare the biome id string exactly, so a null or unknown id is
                // false.
                string? biomeId = MTileHelper.GetEntityBiomeId(GameState.BiomeIds, Entity);
                if (biomeId is null) { return false; }
                return biomeId == "biome:plains_dry";

            }
            case "desert":
            {
                string? biomeId = MTileHelper.GetEntityBiomeId(GameState.BiomeIds, Entity);
                if (biomeId is null) { return false; }
                return biomeId == "biome:desert";
            }
            case "desert_edge":
            {
                string? biomeId = MTileHelper.GetEntityBiomeId(GameState.BiomeIds, Entity);

                if (biomeId is null) { return false; }
                return biomeId == "biome:desert_edge";

            }
            case "volcano":
            {
                string? biomeId = MTileHelper.GetEntityBiomeId(GameState.BiomeIds, Entity);

                if (biomeId is null) { return false; }
                return biomeId is "biome:volcanic" or "biome:volcanic_center" or "biome:volcanic_edge" or "biome:volcanic_tendril";

            }
            case "green_plains":
            {
                string? biomeId = MTileHelper.GetEntityBiomeId(GameState.BiomeIds, Entity);

                if (biomeId is null) { return false; }

                return biomeId is "biome:plains" or "biome:forest_light";
            }
            case "forest":
            {
                string? biomeId = MTileHelper.GetEntityBiomeId(GameState.BiomeIds, Entity);

                if (biomeId is null) { return false; }

                return biomeId is "biome:forest" or "biome:forest_deep";

            }



        }


        // Unrecognised names, including misspellings, simply fail the condition.
        return false;
    }


    /// <summary>
    /// Instance wrapper that fills in this controller's parameters and, when no sheet is given, the
    /// entity's current sheet and frame. A frame passed without a sheet is ignored.
    /// </summary>
    public void SpawnParticles(Vector3 position, float velocityLengthMin, float velocityLengthMax, int amount, float yMin = 0, float yMax = 0, Vector3 baseVelocity = default, SpriteSheet? spriteSheet = null, int frame = -1, Parameters? parameters = null)
    {
        // Zero passes this check but spawns nothing, because the inner loop runs zero times.
        if (amount < 0) { return; }

        parameters ??= this.Parameters;

        if (spriteSheet is null) {
            spriteSheet = Entity.SpriteSheet;
            frame = Entity.Frame;
        }

        SpawnParticlesBase(spriteSheet, frame, parameters, position, velocityLengthMin, velocityLengthMax, amount, yMin, yMax, baseVelocity);


    }

    /// <summary>
    /// Static so that callers without a controller instance can spawn particles from any parameter
    /// set. Unlike GetParticle, it does not stop at the first match: every matching line and every
    /// entry on it spawns particles.
    /// </summary>
    public static void SpawnParticlesBase(SpriteSheet spriteSheet, int frame, Parameters parameters, Vector3 position, float velocityLengthMin, float velocityLengthMax, int amount, float yMin = 0, float yMax = 0, Vector3 baseVelocity = default, float zVelocityMin = 60f, float zVelocityMax = 100f)
    {
        if (amount < 0) { return; }

        if (parameters.GetStringNullIfEmpty("particle") is not { } particle) {
            return;
        }
        // Frame conditions compare against the row when index_by_row is set. For example, with 4
        // columns, frame 14 gives indexFrame 3.
        bool byRow = parameters.GetBool("index_by_row");
        int indexFrame = frame;
        if (byRow)
        {
            indexFrame /= spriteSheet.ColumnCount;
        }
        ReadOnlySpan<char> particleSpan = particle.AsSpan();
        Span<Range> lineRangeBuffer = stackalloc Range[32];
        Span<Range> splitLineBuffer = stackalloc Range[2];
        Span<Range> indexBuffer = stackalloc Range[16];

        int lineCount = particleSpan.Split(lineRangeBuffer, '\n', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries);


        for (int lineNumber = 0; lineNumber < lineCount; lineNumber++)
        {
          

            ReadOnlySpan<char> line = particleSpan[lineRangeBuffer[lineNumber]];

            int splitLineCount = line.Split(splitLineBuffer, ':', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries);

            if (splitLineCount != 2) {
                WarningHelper.Warning($"Failed to understand particle line '{line}'");
                continue;
            }

            // Here "copy" must be the whole left side, not one item in a condition list.
            ReadOnlySpan<char> conditions = line[splitLineBuffer[0]].Trim();


            if (conditions.SequenceEqual("copy")) {
                ReadOnlySpan<char> copyIdString = line[splitLineBuffer[1]];
                if (Guid.TryParse(copyIdString.Trim(), out Guid copyId)) {

                    if (DoodadDatabaseManager.EntitySystems.TryGetValue(copyId, out EntitySystem copySystem)) {

                        if (copySystem.Mask[0].HasFlags(Component.Controller) == false) {
                            WarningHelper.Warning($"Variable texture particle copy target entity '{copyId}' does not have a controller");
                        } else {
                            // The recursion uses the target's rule text with this call's sheet,
                            // frame and motion arguments, then returns so that no local lines
                            // spawn as well.
                            SpawnParticlesBase(spriteSheet, frame, copySystem.ControllerComponent[0].Controller.Parameters, position, velocityLengthMin, velocityLengthMax, amount, yMin, yMax, baseVelocity);

                            return;
                        }


                    } else {
                        WarningHelper.Warning($"Failed to find variable texture particle copy target entity '{copyId}'");
                    }
                } else {
                    WarningHelper.Warning($"Failed to parse variable texture particle copy id '{copyIdString}'");
                }
                continue;
            }

            // An entry that fails to parse is skipped with a warning, and the remaining entries
            // are still tried.
            int conditionsCount = conditions.Split(indexBuffer, ',', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries);
            if (conditionsCount == 0) {
                WarningHelper.Warning($"Failed to understand particle conditions '{conditions}'");
                continue;
            }

            bool conditionsSatisfied = false;

            // Conditions are OR-ed: "default", an inclusive range "min-max", or an exact frame or
            // row number.
            for (int i = 0; i < conditionsCount; i++)
            {
                ReadOnlySpan<char> condition = conditions[indexBuffer[i]];
                if (condition.SequenceEqual("default"))
                {
                    conditionsSatisfied = true;
                    break;
                }
                int conditionDashIndex = condition.IndexOf('-');

                if (conditionDashIndex != -1)
                {
                    ReadOnlySpan<char> min = condition[..conditionDashIndex];
                    ReadOnlySpan<char> max = condition[(conditionDashIndex + 1)..];

                    if (int.TryParse(min, NumberStyles.Integer, CultureInfo.InvariantCulture, out int minIndex) == false) {
                        WarningHelper.Warning($"Failed to understand particle condition min number '{min}'");
                        continue;
                    }

                    if (int.TryParse(max, NumberStyles.Integer, CultureInfo.InvariantCulture, out int maxIndex) == false) {
                        WarningHelper.Warning($"Failed to understand particle condition max number '{max}'");
                        continue;
                    }


                    // Both ends are inclusive, so "0-2" matches rows 0, 1 and 2.
                    if (indexFrame >= minIndex && indexFrame <= maxIndex) {
                        conditionsSatisfied = true;
                        break;
                    }

                    // A range that parses but does not contain the frame moves on to the next
                    // condition without trying to parse it as a number.
                    continue;
                }


                if (int.TryParse(condition, NumberStyles.Integer, CultureInfo.InvariantCulture, out int index) == false) {
                    WarningHelper.Warning($"Failed to understand particle condition '{condition}'");
                    continue;
                }

                if (index == indexFrame)
                {
                    conditionsSatisfied = true;
                    break;
                }
            }

            // Only lines with a satisfied condition reach the spawning code.
            if (conditionsSatisfied == false) {
                continue;
            }

            ReadOnlySpan<char> indicesString = line[splitLineBuffer[1]];

            int indexCount = indicesString.Split(indexBuffer, ',', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries);
            if (indexCount == 0) {
                WarningHelper.Warning($"Failed to understand particle indices '{indicesString}'");
                continue;
            }


            // A shared random source makes positions, velocities, frames and percentage rolls
            // differ from call to call.
            System.Random random = Globals.ParticleRandom;

            // Each entry on the line spawns its own batch of up to amount particles.
            for (int i = 0; i < indexCount; i++)
            {
                ReadOnlySpan<char> index = indicesString[indexBuffer[i]];

                int percentage = 100;

                // An entry such as "leaf%25" names the particle "leaf" and gives each particle a
                // 25 percent chance. Without a "%" every particle spawns.
                int percentageIndex = index.IndexOf('%');
                if (percentageIndex != -1)
                {
                    ReadOnlySpan<char> percentageString = index[(percentageIndex + 1)..];
                    // The percentage is cut off before the particle name is looked up.
                    index = index[..percentageIndex];
                    if (int.TryParse(percentageString, NumberStyles.Integer, CultureInfo.InvariantCulture, out percentage) == false) {
                        WarningHelper.Warning($"Failed to understand particle percentage number '{percentageString}'");
                        continue;
                    }
                }

            

               
                (Drawable graphic, DebrisParticleFrames frames) = DebrisParticleDataBase.GetDebrisDrawable(index.ToString());

                for (int j = 0; j < amount; j++)
                {
                    // 21474836 * 100 is just under int.MaxValue. With 25, a draw survives only
                    // when Next() is at most 536870900, roughly a quarter of its range.
                    if (percentage < 100 && random.Next() > 21474836 * percentage) {
                        continue;
                    }
                    // The same graphic is reused for every particle in the batch, and its frame is
                    // re-rolled before each spawn.
                    graphic.Frame = frames.Next(random);
                    Vector3 randPosition = position + RandomHelper.NextVector3(random);
                    // The random vertical offset between yMin and yMax is added on Z, on top of
                    // the 3D jitter from the line before.
                    randPosition.Z += RandomHelper.NextFloat(random, yMin, yMax);
                    // The final velocity is the base velocity plus a random direction whose length
                    // lies between velocityLengthMin and velocityLengthMax. The Z component is
                    // kept within zVelocityMin and zVelocityMax.
                    ParticleHelper.SpawnBouncyPushableParticle(randPosition,
                        baseVelocity + ParticleHelper.GetRandomDirectionVelocity(
                            RandomHelper.NextFloat(random, velocityLengthMin, velocityLengthMax), zVelocityMin, zVelocityMax
                        ),
                        ref graphic);
                }

            }

        }
    }


    /// <summary>
    /// Uses the same line and condition grammar as SpawnParticlesBase, but returns the first entry
    /// that passes its roll and exists in DataMap. Returns null when no rule text exists or nothing
    /// matches.
    /// </summary>
    public DebrisParticleData? GetParticle(string key = "particle", SpriteSheet? spriteSheet = null, int frame = -1, Parameters? parameters = null)
    {
        parameters ??= this.Parameters;

        if (parameters.GetStringNullIfEmpty(key) is not { } particle) {
            return null;
        }
        bool byRow = parameters.GetBool("index_by_row");
        // As in SpawnParticles, a frame passed without a sheet is ignored.
        if (spriteSheet is null)
        {
            spriteSheet = Entity.SpriteSheet;
            frame = Entity.Frame;
        }
        int indexFrame = frame;
        if (byRow)
        {
            indexFrame /= spriteSheet.ColumnCount;
        }
        ReadOnlySpan<char> particleSpan = particle.AsSpan();
        Span<Range> lineRangeBuffer = stackalloc Range[32];
        Span<Range> splitLineBuffer = stackalloc Range[2];
        Span<Range> indexBuffer = stackalloc Range[16];

        int lineCount = particleSpan.Split(lineRangeBuffer, '\n', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries);


        for (int lineNumber = 0; lineNumber < lineCount; lineNumber++) {


            ReadOnlySpan<char> line = particleSpan[lineRangeBuffer[lineNumber]];

            int splitLineCount = line.Split(splitLineBuffer, ':', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries);

            if (splitLineCount != 2) {
                WarningHelper.Warning($"Failed to understand particle line '{line}'");
                continue;
            }

            ReadOnlySpan<char> conditions = line[splitLineBuffer[0]].Trim();


            if (conditions.SequenceEqual("copy")) {
                ReadOnlySpan<char> copyIdString = line[splitLineBuffer[1]];
                if (Guid.TryParse(copyIdString.Trim(), out Guid copyId)) {

                    if (DoodadDatabaseManager.EntitySystems.TryGetValue(copyId, out EntitySystem copySystem)) {

                        if (copySystem.Mask[0].HasFlags(Component.Controller) == false) {
                            WarningHelper.Warning($"Variable texture particle copy target entity '{copyId}' does not have a controller");
                        } else {
                            // Returns the target's result directly, including null, without going
                            // on to later local lines.
                            return GetParticle(key, spriteSheet, frame, copySystem.ControllerComponent[0].Controller.Parameters);

                        }


                    } else {
                        WarningHelper.Warning($"Failed to find variable texture particle copy target entity '{copyId}'");
                    }
                } else {
                    WarningHelper.Warning($"Failed to parse variable texture particle copy id '{copyIdString}'");
                }
                continue;
            }

            int conditionsCount = conditions.Split(indexBuffer, ',', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries);
            if (conditionsCount == 0) {
                WarningHelper.Warning($"Failed to understand particle conditions '{conditions}'");
                continue;
            }

            bool conditionsSatisfied = false;

            for (int i = 0; i < conditionsCount; i++) {
                ReadOnlySpan<char> condition = conditions[indexBuffer[i]];
                if (condition.SequenceEqual("default")) {
                    conditionsSatisfied = true;
                    break;
                }
                int conditionDashIndex = condition.IndexOf('-');

                if (conditionDashIndex != -1) {
                    ReadOnlySpan<char> min = condition[..conditionDashIndex];
                    ReadOnlySpan<char> max = condition[(conditionDashIndex + 1)..];

                    if (int.TryParse(min, NumberStyles.Integer, CultureInfo.InvariantCulture, out int minIndex) == false) {
                        WarningHelper.Warning($"Failed to understand particle condition min number '{min}'");
                        continue;
                    }

                    if (int.TryParse(max, NumberStyles.Integer, CultureInfo.InvariantCulture, out int maxIndex) == false) {
                        WarningHelper.Warning($"Failed to understand particle condition max number '{max}'");
                        continue;
                    }


                    if (indexFrame >= minIndex && indexFrame <= maxIndex) {
                        conditionsSatisfied = true;
                        break;
                    }

                    continue;
                }


                if (int.TryParse(condition, NumberStyles.Integer, CultureInfo.InvariantCulture, out int index) == false) {
                    WarningHelper.Warning($"Failed to understand particle condition '{condition}'");
                    continue;
                }

                if (index == indexFrame) {
                    conditionsSatisfied = true;
                    break;
                }
            }

            if (conditionsSatisfied == false) {
                continue;
            }

            ReadOnlySpan<char> indicesString = line[splitLineBuffer[1]];

            int indexCount = indicesString.Split(indexBuffer, ',', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries);
            if (indexCount == 0) {
                WarningHelper.Warning($"Failed to understand particle indices '{indicesString}'");
                continue;
            }


            // Entries are tried left to right, and a failed roll or unknown name falls through to
            // the next entry.
            for (int i = 0; i < indexCount; i++) {
                ReadOnlySpan<char> index = indicesString[indexBuffer[i]];

                int percentage = 100;

                int percentageIndex = index.IndexOf('%');
                if (percentageIndex != -1) {
                    ReadOnlySpan<char> percentageString = index[(percentageIndex + 1)..];
                    index = index[..percentageIndex];
                    if (int.TryParse(percentageString, NumberStyles.Integer, CultureInfo.InvariantCulture, out percentage) == false) {
                        WarningHelper.Warning($"Failed to understand particle percentage number '{percentageString}'");
                        continue;
                    }
                    // Here the roll is made once per entry and only when a "%" is present, so
                    // unsuffixed entries always pass.
                    if (Globals.ParticleRandom.Next() > 21474836 * percentage) {
                        continue;
                    }
                }




                // Names missing from DataMap are skipped silently, with no warning.
                if (DebrisParticleDataBase.DataMap.TryGetValue(index.ToString(), out DebrisParticleData data)) {
                    return data;
                }






            }

        }

        // Null here means no line and entry combination produced known particle data.
        return null;

    }





    /// <summary>
    /// Reads this controller's own parameters only and has no copy handling. Its values are names
    /// in the base doodad's ExtraMeshes.
    /// </summary>
    public BaseDoodad.ExtraMesh? GetMesh(string key = "mesh", SpriteSheet? spriteSheet = null, int frame = -1)
    {

        // The variable named particle here holds the mesh rule text.
        if (Parameters.GetStringNullIfEmpty(key) is not { } particle) {
            return default;
        }
        // Without a base doodad entry, or without any extra meshes, there is nothing to choose
        // from, so no mesh is returned.
        if (DoodadDatabaseManager.BaseDoodads.TryGetValue(Entity.BaseGuid, out BaseDoodad? baseDoodad) == false) {
            return default;
        }

        Dictionary<string, BaseDoodad.ExtraMesh>? extraMeshes = baseDoodad.ExtraMeshes;

        if (extraMeshes is null) {
            return default;
        }

        if (extraMeshes.Count == 0) {
            return default;
        }

        // Conditions match rows when index_by_row is set, as in the particle methods.
        bool byRow = Parameters.GetBool("index_by_row");
        if (spriteSheet is null) {
            spriteSheet = Entity.SpriteSheet;
            frame = Entity.Frame;
        }
        int indexFrame = frame;
        if (byRow) {
            indexFrame /= spriteSheet.ColumnCount;
        }
        ReadOnlySpan<char> particleSpan = particle.AsSpan();
        Span<Range> lineRangeBuffer = stackalloc Range[32];
        Span<Range> splitLineBuffer = stackalloc Range[2];
        Span<Range> indexBuffer = stackalloc Range[16];

        int lineCount = particleSpan.Split(lineRangeBuffer, '\n', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries);


        for (int lineNumber = 0; lineNumber < lineCount; lineNumber++) {


            ReadOnlySpan<char> line = particleSpan[lineRangeBuffer[lineNumber]];

            // Lines without exactly a condition side and a value side are warned about and
            // skipped.
            int splitLineCount = line.Split(splitLineBuffer, ':', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries);

            if (splitLineCount != 2) {
                WarningHelper.Warning($"Failed to understand mesh line '{line}'");
                continue;
            }

            ReadOnlySpan<char> conditions = line[splitLineBuffer[0]];

            int conditionsCount = conditions.Split(indexBuffer, ',', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries);
            if (conditionsCount == 0) {
                WarningHelper.Warning($"Failed to understand mesh conditions '{conditions}'");
                continue;
            }

            bool conditionsSatisfied = false;

            for (int i = 0; i < conditionsCount; i++) {
                ReadOnlySpan<char> condition = conditions[indexBuffer[i]];
                if (condition.SequenceEqual("default")) {
                    conditionsSatisfied = true;
                    break;
                }
                int conditionDashIndex = condition.IndexOf('-');

                if (conditionDashIndex != -1) {
                    ReadOnlySpan<char> min = condition[..conditionDashIndex];
                    ReadOnlySpan<char> max = condition[(conditionDashIndex + 1)..];

                    if (int.TryParse(min, NumberStyles.Integer, CultureInfo.InvariantCulture, out int minIndex) == false) {
                        WarningHelper.Warning($"Failed to understand mesh condition min number '{min}'");
                        continue;
                    }

                    if (int.TryParse(max, NumberStyles.Integer, CultureInfo.InvariantCulture, out int maxIndex) == false) {
                        WarningHelper.Warning($"Failed to understand mesh condition max number '{max}'");
                        continue;
                    }


                    if (indexFrame >= minIndex && indexFrame <= maxIndex) {
                        conditionsSatisfied = true;
                        break;
                    }

                    continue;
                }


                if (int.TryParse(condition, NumberStyles.Integer, CultureInfo.InvariantCulture, out int index) == false) {
                    WarningHelper.Warning($"Failed to understand mesh condition '{condition}'");
                    continue;
                }

                // A plain number matches only the exact frame or row.
                if (index == indexFrame) {
                    conditionsSatisfied = true;
                    break;
                }
            }

            if (conditionsSatisfied == false) {
                continue;
            }

            ReadOnlySpan<char> indicesString = line[splitLineBuffer[1]];

            int indexCount = indicesString.Split(indexBuffer, ',', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries);
            if (indexCount == 0) {
                WarningHelper.Warning($"Failed to understand mesh indices '{indicesString}'");
                continue;
            }



            // Entries are tried in order, and the first one naming an existing extra mesh is
            // returned.
            for (int i = 0; i < indexCount; i++) {
                ReadOnlySpan<char> index = indicesString[indexBuffer[i]];

                // A "default" entry ends the search with no mesh, so entries after it are never
                // tried.
                if (index.SequenceEqual("default")) {
                    return default;
                }

                // Unknown names are skipped silently, and the search continues with the next entry
                // and then later lines.
                if (baseDoodad.ExtraMeshes.TryGetValue(index.ToString(), out BaseDoodad.ExtraMesh mesh)) {
                    return mesh;
                }


            }

        }

        // No match yields no mesh, which SetVariableMesh treats as leaving the entity's mesh
        // unchanged.
        return default;
    }
}
