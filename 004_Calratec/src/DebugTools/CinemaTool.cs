/*
 * A debug tool for staging scenes: CreateImgui draws an ImGui panel whose controls write straight
 * into this class's static fields, and Update reads those fields each frame to act at the mouse.
 * Update acts only while Enabled is on, a placing type other than 0 is chosen and Left Alt is
 * held. A left click, or a held drag with AutoRepeat, then performs the chosen action, optionally
 * jittered inside RandomizationRadius. Blood and particle removal happen locally, while entity
 * spawns, entity removals and tile changes are sent as requests through EntityService and
 * WorldTileService. The panel also holds particle-system controls and per-player visibility
 * toggles.
 */
namespace Calratec.DebugTools;

using Calratec.Database.Doodad;
using Calratec.GameModels;
using Calratec.GameModels.Services;
using Calratec.Graphics;
using Calratec.Graphics.VisualDebug;
using Calratec.Input;
using Calratec.Multiplayer;
using Calratec.World;

using DorleZa.Shared.Helpers;

using ObteRa.MessageModels.Entities;

using ImGuiNET;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;

using Shared;
using Shared.Entity;
using Shared.Entity.Components;
using static Shared.Models.WorldTile;
using Shared.Models;

public static class CinemaTool
{
    public static bool AutoRepeat = true;
    /// <summary>
    /// With AutoRepeat on, a held left button places again each time the mouse has moved at least
    /// this far from the last placement.
    /// </summary>
    public static float AutoRepeatSpacing = 8;
    /// <summary>
    /// Entity base id as text. Update parses it with Guid.TryParse on every spawn, and the combo in
    /// CreateImgui fills it from the entity database.
    /// </summary>
    public static string SpawnEntityBaseGuid = "";
    public static string EntitySearch = "";
    public static bool RandomizePlacing = false;
    public static float RandomizationRadius = 4;
    public static bool PlayerCinemaToolImgui = false;

    /// <summary>
    /// Each id is the case in Update's switch that handles it, and id 0 makes Update return before
    /// anything is placed.
    /// </summary>
    public static readonly (string name, int id)[] PlacingTypes = new (string, int)[]
    {
        ("None", 0),
        ("Blood", 1),
        ("Remove Particles", 2),
        ("Spawn entity", 3),
        ("Remove entity", 4),
        ("Set tile", 5)
    };

    public static bool Enabled = false;
    public static int PlaceType = 0;

    /// <summary>
    /// Mouse position of the last auto-repeat placement, taken before any random jitter. It is
    /// reset to float.MinValue on release, so the next press is always far enough away to place.
    /// </summary>
    public static Vector2 LastPlace = default;

    public static void Update(GameTime gameTime)
    {
        if (!Enabled)
        {
            return;
        }

        if (PlaceType == 0)
        {
            return;
        }

        var mousePosition = InputManager.MousePosition;
        var placePosition = mousePosition;

        // Nothing is placed unless Left Alt is held down.
        if (InputManager.Up(Keys.LeftAlt))
        {
            return;
        }

        // AutoRepeat places repeatedly during a held drag, spaced by distance. Otherwise only a
        // frame in which InputManager.Pressed reports the left button places, so one click gives
        // one placement.
        if (AutoRepeat)
        {
            if (InputManager.Up(MouseButtons.Left))
            {
                LastPlace = new Vector2(float.MinValue, float.MinValue);
                return;
            }

            // Example: with spacing 8 and LastPlace at (100, 100), a mouse at (105, 100) is 5 away
            // and is skipped, while (108, 100) is exactly 8 away, places, and becomes the new
            // LastPlace.
            if (Vector2.Distance(LastPlace, placePosition) < AutoRepeatSpacing)
            {
                return;
            }

            LastPlace = placePosition;
        }
        else if (!InputManager.Pressed(MouseButtons.Left))
        {
            return;
        }

        if (RandomizePlacing)
        {
            // The jitter is added after LastPlace was stored, so spacing is measured between
            // unjittered mouse positions.
            placePosition += RandomHelper.NextPointInCircle(Globals.ParticleRandom) * RandomizationRadius;
        }

        switch (PlaceType)
        {
            case 1:
                // The terrain height at the point becomes the third coordinate, so the splatter
                // sits on the ground.
                ParticleHelper.SpawnBloodSplatter(placePosition.ToVector3Xyz(WorldHandler.HeightAtPoint(placePosition, 0)));
                break;
            case 2:
                // Scans every particle slot, testing only slots whose mask has Position. Each
                // particle whose screen-space position is within 8 of the unjittered mouse is
                // removed, so one click can clear many.
                for (int particleId = 0; particleId < ParticleSystem.MaxParticleCount; particleId++)
                {
                    if (ParticleMasksExtensions.HasFlags(ParticleSystem.Mask[particleId], ParticleMasks.Position))
                    {
                        var particlePosition = ParticleSystem.Position[particleId].Vector.ToScreenSpace();
                        if (Vector2.Distance(particlePosition, mousePosition) < 8)
                        {
                            ParticleSystem.RemoveParticle(particleId);
                        }
                    }
                    
                }
                break;
            case 3:
            {
                // Empty or unparsable GUID text spawns nothing and draws an error label at the
                // point instead.
                if (Guid.TryParse(SpawnEntityBaseGuid, out Guid entityBaseId))
                {
                    EntityService.SendRequestSpawnEntity(new RequestSpawnEntityMessage
                    {
                        Position = placePosition.ToVector3Xyz(WorldHandler.HeightAtPoint(placePosition, 0)),
                        Direction = 0,
                        Velocity = Vector3.Zero,
                        EntityBaseId = entityBaseId,
                        WorldId = GameState.CurrentWorld.Id
                    });
                }
                else
                {
                    VisualDebugText.Draw(placePosition, "Invalid entity id '" + SpawnEntityBaseGuid + "'");
                }

                break;
            }
            case 4:
            {
                bool foundEntityToRemove = false;
                // First choice is the first visible entity returned by the interact-area query
                // around the point. At most one entity is removed per placement.
                foreach (var (entity, _) in WorldHandler.GetEntitiesTouchingCircleAreaForInteract(
                             placePosition,
                             2,
                             0,
                             32f
                         ))
                {
                    if (!entity.Visible)
                    {
                        continue;
                    }
                    EntityService.SendRequestRemoveEntity(entity.Id, new EntityRemoveInfo{ RemoveType = EntityRemoveType.Killed });
                    foundEntityToRemove = true;
                    break;
                }

                // Fallback when the query found nothing: the first entity that is not a player
                // character and whose screen-space position lies within 4 of the point.
                if (!foundEntityToRemove)
                {
                    foreach (var entity in GameState.Entities.Values)
                    {
                        if (entity.Mask.HasFlags(Component.IsPlayerCharacter))
                            continue;
                        if (Vector2.Distance(entity.Position.ToScreenSpace(), placePosition) > 4f)
                            continue;
                        EntityService.SendRequestRemoveEntity(entity.Id, new EntityRemoveInfo { RemoveType = EntityRemoveType.Killed });
                        foundEntityToRemove = true;
                        break;
                    }
                }

                break;
            }
            case 5:
            {
                // The point is divided by the tile size and truncated to a 1x1 tile rectangle. For
                // a tile size of 16, (40, 70) gives (2.5, 4.375), which becomes tile (2, 4).
                WorldTileService.SendFillRectangle(
                    new((placePosition / SharedGlobals.TileSize).ToPoint(), new(1, 1)),
                    null,
                    StructureType.Ruin1
                );
                break;
            }
        }
    }

    public static void BeforeRender() { }

    public static void CreateImgui()
    {
        ImGui.Checkbox("Player Controls", ref PlayerCinemaToolImgui);
        if (PlayerCinemaToolImgui)
            CreatePlayerImgui();

        ImGui.Checkbox("Enable Cinematic Fires", ref SamuelsCinematicHelper.TurnOnBuildingFires);
        ImGui.Checkbox("Enable", ref Enabled);
        ImGui.Text("When Enabled hold down Left Alt and use Left Click to place");
        ImGui.Checkbox("Auto Repeat", ref AutoRepeat);
        ImGui.SetNextItemWidth(100);
        ImGui.DragFloat("Auto Repeat Spacing", ref AutoRepeatSpacing, 0.1f, 0f, 64f);
        ImGui.Checkbox("Randomize Placing", ref RandomizePlacing);
        ImGui.SetNextItemWidth(100);
        ImGui.DragFloat("Randomization Radius", ref RandomizationRadius, 0.1f, 0f, 64f);

        ImGui.SeparatorText("Particle System controls:");
        ImGui.SetNextItemWidth(100);
        ImGui.DragFloat("TimeScale", ref ParticleSystem.TimeScale, 0.01f, 0f, 64f);
        ImGui.Checkbox("Freeze Particles", ref ParticleSystem.Paused);
        if (ImGui.Button("Clear Particles"))
        {
            ParticleSystem.RemoveAll();
        }

        if (ImGui.Button("Extend Particle Life"))
        {
            for (int particleId = 0; particleId < ParticleSystem.MaxParticleCount; particleId++)
            {
                if (ParticleSystem.Mask[particleId] != ParticleMasks.None)
                {
                    // Each click doubles the lifetime again for every occupied slot, so two clicks
                    // give four times the original.
                    ParticleSystem.General[particleId].MaxLifeLength *= 2;
                }
            }
        }

        // Resolves the typed GUID to a template name only to show as the combo's preview. An
        // unparsable or unknown id leaves the preview empty.
        string spawnEntityName = null;
        if (Guid.TryParse(SpawnEntityBaseGuid, out var baseGuid) &&
            DoodadDatabaseManager.EntitySystems.TryGetValue(baseGuid, out var spawnEntityBaseTemplate))
        {
            spawnEntityName = spawnEntityBaseTemplate.General[0].Name;
        }

        // 36 characters is the length of a GUID in its hyphenated form.
        ImGui.InputText("Entity Search", ref EntitySearch, 36);
        if (ImGui.BeginCombo(
                "Select Entity Id",
                spawnEntityName ?? ""
            ))
        {
            foreach (var entityBaseTemplate in DoodadDatabaseManager.EntitySystems.Values)
            {
                GeneralComponent entity = entityBaseTemplate.General[0];
                // A blank search lists every template; otherwise the name must contain the search
                // text, ignoring case.
                if (!string.IsNullOrWhiteSpace(EntitySearch))
                {
                    if (!entity.Name.Contains(EntitySearch, StringComparison.OrdinalIgnoreCase))
                    {
                        continue;
                    }
                }
                if (ImGui.Selectable(entity.Name))
                {
                    // Choosing an entry writes its GUID text into SpawnEntityBaseGuid, which
                    // Update parses on the next spawn.
                    SpawnEntityBaseGuid = entity.BaseGuid.ToString();
                    spawnEntityName = entity.Name;
                }
            }
            ImGui.EndCombo();
        }

        ImGui.InputText("Spawn Entity Id", ref SpawnEntityBaseGuid, 36);

        ImGui.SeparatorText("Placing Type:");
        // Each radio button binds PlaceType to the id from PlacingTypes, which selects the case in
        // Update.
        foreach (var (name, id) in PlacingTypes)
        {
            if (ImGui.RadioButton(name, ref PlaceType, id))
            {
                PlaceType = id;
            }
        }
    }

    private static void CreatePlayerImgui()
    {
        ImGui.BeginChild("Player Controls");
        ImGui.Checkbox("Show nameplates", ref PlayerSystem.ShowNameplates);


        ImGui.SeparatorText("Players");
        foreach (var player in GameState.PlayerCharacters.Values)
        {
            ImGui.SeparatorText(player.Character.Name);
            var entity = player.Entity;
            if (entity != null)
            {
                // The checkbox edits a local copy, and the entity is written only when the value
                // changed. Putting the name in the label keeps each player's checkbox a distinct
                // ImGui item.
                var isVisible = entity.Visible;
                ImGui.Checkbox($"Visible ({player.Character.Name})", ref isVisible);
                if (isVisible != entity.Visible)
                    entity.Visible = isVisible;
            }
            else
            {
                // Players whose entity is null are listed as Offscreen with no toggle.
                ImGui.Text("Offscreen");
            }
            ImGui.Separator();
        }
        ImGui.EndChild();
    }
}
