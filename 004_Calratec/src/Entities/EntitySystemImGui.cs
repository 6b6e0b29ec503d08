/*
 * Builds Dear ImGui debug views over the parallel per-slot component arrays of an EntitySystem.
 * Each method walks slot indices and uses the slot's Mask to decide which component arrays it may
 * read. Most widgets bind straight to array elements by ref, so an edit takes effect immediately.
 * CreateImGui is an inspector tree. The three info-box methods place small borderless windows at
 * each entity's screen position, using the same camera transform. In server mode, position and
 * frame edits go to the local wrapper and to a queued server call instead of the component array.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Numerics;
using Shared.Entity;
using Shared.Entity.Base;
using ImGuiNET;
using Calratec.Toolkit;
using Shared.Entity.Components;
using DorleZa.Shared.Helpers;
using ObteRa.Entities.CommonTasks;
using DorleZa.Shared.Graphics;
using Calratec.DebugTools;
using ObteRa;
using ObteRa.ServerManagers;
using Calratec.GameModels.Services;
using Microsoft.Xna.Framework;
using ObteRa.Entities;
using Calratec.GameModels;
using Vector2 = System.Numerics.Vector2;
using Vector3 = Microsoft.Xna.Framework.Vector3;

namespace Calratec.Entities;

/// <summary>
/// Stateless helpers that must be called while an ImGui frame is being built, since every method
/// issues ImGui widget calls.
/// </summary>
public static class EntitySystemImGui
{
    /// <summary>
    /// Draws one tree node per slot in [0, MaxEntities) that has the GENERAL flag, optionally
    /// filtered by a name substring. With server set to true, removal, position and frame edits go
    /// through the server path; otherwise they change the EntitySystem arrays directly. The item
    /// width pushed here is popped at the end, so every nested widget shares the 210 pixel width.
    /// </summary>
    public static void CreateImGui(EntitySystem system, string search = "", bool server = false)
    {
        ImGui.PushItemWidth(210);
        for (int y = 0; y < system.MaxEntities; y++)
        {
            // Slots without GENERAL are skipped entirely. That flag is the only test done before
            // General[y] is read.
            if (system.Mask[y].HasFlags(Shared.Entity.Components.Component.GENERAL))
            {
                // A ref local, so the InputText, Checkbox and Drag calls below write into the
                // array element itself rather than into a copy.
                ref var general = ref system.General[y];
                // Filtering is skipped for a null, empty or whitespace search. Otherwise
                // string.Contains is an ordinal, case-sensitive match, so searching "orc" does not
                // list an entity named "Orc".
                if (!string.IsNullOrWhiteSpace(search) && !general.Name.Contains(search))
                {
                    continue;
                }
                // The label includes both the slot index and the Id, so two entities with the same
                // Name still get distinct tree node IDs.
                if (ImGui.TreeNode($"[{y}]: {general.Name} {general.Id}"))
                {
                    ImGui.SameLine();
                    if (ImGui.Button("Remove"))
                    {
                        // In server mode the removal is requested by Id through EntityService with
                        // the VOID remove type, and the local slot is left alone. Outside server
                        // mode the slot is removed in place by index.
                        if (server)
                        {
                            EntityService.SendRequestRemoveEntity(general.Id, new EntityRemoveInfo { RemoveType = EntityRemoveType.VOID });
                        }
                        else
                        {
                            system.RemoveEntity(y);
                        }
                    }
                    // The 32 is the maximum length of the edit buffer, so longer names cannot be
                    // typed here.
                    ImGui.InputText("Name", ref general.Name, 32);
                    if (server)
                    {
                        // Edits a copy rather than general.Position, so the server-side move
                        // decides the authoritative value.
                        Vector3 position = general.Position;
                        ImGuiAssist.DragFloat("Position3d", ref position, 1, float.MinValue, float.MaxValue);
                        // Only a change larger than 0.2 units is sent. Small drag jitter below
                        // that threshold is discarded each frame and never reaches the wrapper or
                        // the server.
                        if (Vector3.Distance(general.Position, position) > 0.2f)
                        {
                            // Id and WorldId are copied into plain locals because a ref local such
                            // as general cannot be captured by the lambda passed to RunOnServer.
                            Guid id = general.Id;
                            Guid worldId = system.WorldId;
                            // The local wrapper is updated at once, if it exists, so the view
                            // moves without waiting for the server.
                            if (GameState.Entities.TryGetValue(id, out EntityWrapper local))
                            {
                                local.Position = position;
                            }
                            DebugTool.RunOnServer(() =>
                            {
                                EntityServerManager.MoveEntity(id, position, worldId);
                            });
                        }
                    }
                    else
                    {
                        ImGuiAssist.DragFloat("Position3d", ref general.Position, 1, float.MinValue, float.MaxValue);
                    }
                    ImGui.InputFloat("Direction", ref general.Direction, 0.5f, 1);
                    ImGui.Text($"Components: {system.Mask[y]}");
                    if (ImGui.BeginPopupContextItem("component context menu"))
                    {
                        // Lists every Component enum value as a checkable menu item that is ticked
                        // when the slot already has that flag. Clicking an item toggles the flag
                        // in Mask[y] directly.
                        foreach (Shared.Entity.Components.Component flag in Enum.GetValues(typeof(Shared.Entity.Components.Component)))
                        {
                            // GENERAL and any lower values are not offered, so this menu cannot
                            // clear the flag the outer loop relies on to list the entity.
                            if (flag <= Shared.Entity.Components.Component.GENERAL) continue;
                            if (ImGui.MenuItem(flag.ToString(), null, system.Mask[y].HasFlags(flag)))
                            {
                                system.Mask[y].ToggleFlag(flag);
                            }
                        }
                        ImGui.EndPopup();
                    }
                    ImGuiAssist.HelpTip("The components used by an entity determine what systems it uses. Right click to change them. WARNING: enabling an unused component can cause the game to crash!");
                    if (ImGui.TreeNode("Movement"))
                    {
                        ImGui.Checkbox("Immovable", ref general.Immovable);
                        ImGui.Checkbox("IsAllowedInPits", ref general.IsAllowedInPits);
                        ImGui.InputFloat("FloorHeight", ref general.FloorHeight);
                        ImGuiAssist.InputFloat("Velocity", ref general.Velocity);
                        ImGuiAssist.InputFloat("ExtraVelocity", ref general.ExtraVelocity);
                        ImGuiAssist.InputFloat("Acceleration", ref general.Acceleration);
                        ImGui.InputFloat("AccelerationScale", ref general.AccelerationScale);
                        ImGui.InputFloat("GravityScale", ref general.GravityScale);
                        // A step of 0 hides the +/- buttons, and the format string shows 24
                        // decimal places.
                        ImGui.InputDouble("Friction", ref general.Friction, 0, 0, "%.24f");
                        ImGui.InputDouble("AirFriction", ref general.AirFriction, 0, 0, "%.24f");
                        ImGui.InputInt("StandingOnEntityId", ref general.StandingOnEntityId);
                        ImGui.TreePop();
                    }
                    if (ImGui.TreeNode("Graphics"))
                    {
                        ImGui.Checkbox("Render3D", ref general.Render3D);
                        ImGui.Checkbox("RotateSprite", ref general.RotateSprite);
                        ImGui.Checkbox("Visible", ref general.Visible);
                        ImGui.DragFloat("SortOffset", ref general.SortOffset);
                        ImGuiAssist.DragFloat("MeshOffset", ref general.MeshOffset, 1f, -48, 48);
                        ImGui.InputFloat("DistanceWalked", ref general.DistanceWalked);
                        if (server)
                        {
                            // Same copy-then-push pattern as the position: only a changed value
                            // triggers an update.
                            int currentFrame = general.Frame;
                            ImGui.InputInt("Frame", ref currentFrame);
                            if (general.Frame != currentFrame)
                            {
                                Guid id = general.Id;
                                if (GameState.Entities.TryGetValue(id, out EntityWrapper local))
                                {
                                    local.Frame = currentFrame;
                                }
                                // On the server, the frame is stored as FrameOverride on the
                                // ServerEntityModel and also set on its wrapper when one is
                                // attached. Nothing happens if the Id is not in
                                // ServerGameState.Entities.
                                DebugTool.RunOnServer(() =>
                                {
                                    if (ServerGameState.Entities.TryGetValue(id, out ServerEntityModel model))
                                    {
                                        model.FrameOverride = currentFrame;
                                        var wrapper = model.EntityWrapper;
                                        if (wrapper is not null)
                                        {
                                            wrapper.Frame = currentFrame;
                                        }
                                    }
                                });
                            }
                        }
                        else
                        {
                            ImGui.InputInt("Frame", ref general.Frame);
                        }
                        // The null-conditional operator prints an empty name when there is no
                        // sprite sheet. The offset drags below are guarded because they need a
                        // real sheet.
                        ImGui.Text("SpriteSheet: " + general.SpriteSheet?.Texture.Name);
                        if (general.SpriteSheet is not null)
                        {
                            ImGui.DragFloat("SpriteOffsetX", ref general.SpriteSheet.Offset.X);
                            ImGui.DragFloat("SpriteOffsetY", ref general.SpriteSheet.Offset.Y);
                            ImGui.Text($"Dimensions: {general.SpriteSheet.RowCount}x{general.SpriteSheet.ColumnCount} sprites");
                            ImGui.Text($"Dimensions: {general.SpriteSheet.SpriteWidth}x{general.SpriteSheet.SpriteHeight}px per sprite");
                        }
                        ImGui.Text("ShadowSheet: " + general.ShadowSpriteSheet?.Texture.Name);
                        ImGui.TreePop();
                    }
                    // Each component section below checks its Mask flag before indexing the
                    // matching component array. With &&, TreeNode is only called for flagged
                    // slots, which keeps the TreeNode/TreePop pairs balanced.
                    if (system.Mask[y].HasFlags(Shared.Entity.Components.Component.HEALTH) && ImGui.TreeNode("Health"))
                    {
                        ImGuiAssist.DragFloat("Health", ref system.HealthComponent[y].Health, ref system.HealthComponent[y].MaxHealth);
                        ImGui.InputFloat("InvincibiltyTimer", ref system.HealthComponent[y].InvincibiltyTimer);
                        ImGui.TreePop();
                    }
                    if (system.Mask[y].HasFlags(Shared.Entity.Components.Component.CONTROLLER))
                    {
                        // The node label shows the controller's runtime type name, or just the
                        // prefix when Controller is null.
                        if (ImGui.TreeNode($"Controller - {system.ControllerComponent[y].Controller?.GetType().Name}"))
                        {
                            // CreateControllerImGui returns early for a null controller. The Ai
                            // panel is drawn only when Ai is non-null.
                            CreateControllerImGui(system.ControllerComponent[y].Controller);
                            system.ControllerComponent[y].Ai?.CreateImGui();
                            ImGui.TreePop();
                        }
                    }
                    if (system.Mask[y].HasFlags(Shared.Entity.Components.Component.STATS) && ImGui.TreeNode("Stats"))
                    {
                        if (ImGui.TreeNode("BaseStats"))
                        {
                            // BaseStats.Stats may be null, in which case a placeholder line is
                            // shown. The Stats node below has no such check on stats.Stats.
                            if (system.StatsComponent[y].BaseStats.Stats is not null)
                            {
                                foreach (var statsKeyPair in system.StatsComponent[y].BaseStats.Stats.Keys)
                                {
                                    ImGui.Text($"{statsKeyPair}: {system.StatsComponent[y].BaseStats.Get(statsKeyPair)}");
                                }
                            }
                            else
                            {
                                ImGui.Text("No base stats");
                            }
                            ImGui.TreePop();
                        }
                        if (ImGui.TreeNode("Stats"))
                        {
                            var stats = system.StatsComponent[y].Stats;
                            foreach (var statsKeyPair in stats.Stats.Keys)
                            {
                                ImGui.Text($"{statsKeyPair}: {stats.Get(statsKeyPair)}");
                            }
                            ImGui.TreePop();
                        }
                        ImGui.TreePop();
                    }
                    if (system.Mask[y].HasFlags(Shared.Entity.Components.Component.AGGRESSIVE) && ImGui.TreeNode("Aggressive"))
                    {
                        ImGui.Text($"AggroField: {system.AggressiveComponent[y].AggroField}");
                        ImGui.Text($"Target: {system.AggressiveComponent[y].Target}");
                        ImGui.Text($"HasTarget: {system.AggressiveComponent[y].Target != null}");
                        ImGui.TreePop();
                    }
                    if (system.Mask[y].HasFlags(Shared.Entity.Components.Component.COLLISION) && ImGui.TreeNode("Collision"))
                    {
                        ImGui.Text($"Shape: {system.CollisionComponent[y].Shape}");
                        // Shape is reached through the array element, so the offset and height
                        // edits write into the stored collision shape.
                        ImGuiAssist.DragFloat("Collision Offset", ref system.CollisionComponent[y].Shape.Offset);
                        ImGui.DragFloat("Shape Height", ref system.CollisionComponent[y].Shape.Height3D);
                        ImGui.DragFloat("Shape Weight", ref system.CollisionComponent[y].Shape.Weight);
                        ImGui.Text($"CollisionGroupMask: {system.CollisionComponent[y].CollisionGroupMask}");
                        ImGui.Text($"NoCollisionGroupMask: {system.CollisionComponent[y].NoCollisionGroupMask}");
                        ImGui.DragFloat("Entity StepHeight", ref system.CollisionComponent[y].EntityStepHeight);
                        ImGui.DragFloat("Terrain StepHeight", ref system.CollisionComponent[y].EntityStepHeight);
                        bool inRest = system.CollisionComponent[y].InRest > 0;
                        ImGui.Checkbox("In Rest", ref inRest);
                        if (inRest != (system.CollisionComponent[y].InRest > 0))
                        {
                            system.CollisionComponent[y].InRest = 1;
                        }

                        ImGui.Checkbox("Standable", ref system.CollisionComponent[y].Standable);
                        ImGui.Checkbox("NoTerrainCollision", ref system.CollisionComponent[y].NoTerrainCollision);
                        ImGui.Checkbox("NoEntityCollision", ref system.CollisionComponent[y].NoEntityCollision);
                        ImGui.TreePop();
                    }
                    if (system.Mask[y].HasFlags(Shared.Entity.Components.Component.INTERACT) && ImGui.TreeNode("Interactable"))
                    {
                        ImGui.Text($"ScriptName: {system.InteractComponent[y].ScriptName}");
                        ImGui.Text($"IsInteractionArea: {system.InteractComponent[y].IsInteractionArea}");
                        ImGui.Text($"InteractionType: {system.InteractComponent[y].InteractionType}");
                        ImGui.TreePop();
                    }
                    if (system.Mask[y].HasFlags(Shared.Entity.Components.Component.CARRIER) && ImGui.TreeNode("Carrier"))
                    {
                        ImGui.Text($"CarriedId {system.Carrier[y].CarriedId}");
                        ImGuiAssist.InputFloat("Offset", ref system.Carrier[y].Offset);
                        ImGui.TreePop();
                    }
                    if (system.Mask[y].HasFlags(Shared.Entity.Components.Component.MOVABLE) && ImGui.TreeNode("Movable"))
                    {
                        ImGui.Text($"CarrierId {system.Movable[y].CarrierId}");
                        ImGuiAssist.InputFloat("Offset", ref system.Movable[y].Offset);
                        ImGui.Checkbox("IsThrown", ref system.Movable[y].IsThrown);
                        ImGui.TreePop();
                    }
                    if (system.Mask[y].HasFlags(Shared.Entity.Components.Component.LIGHTSOURCE) && ImGui.TreeNode("LightSource"))
                    {
                        ImGuiAssist.DragFloat("Color", ref system.LightSourceComponent[y].Color, 0.01f, float.MinValue, float.MaxValue);
                        ImGui.DragFloat("Radius", ref system.LightSourceComponent[y].Radius);
                        ImGuiAssist.DragFloat("Attenuation", ref system.LightSourceComponent[y].Attenuation, 1, float.MinValue, float.MaxValue);
                        ImGui.TreePop();
                    }
                    // Auras is optional on General, and IsDone() is shown beside each aura's text.
                    if (general.Auras is not null && ImGui.TreeNode("Auras"))
                    {
                        foreach (var aura in general.Auras)
                        {
                            ImGui.Text($"{aura}, {aura.IsDone()}");
                        }
                        ImGui.TreePop();
                    }
                    // Closes the per-entity tree node opened on the TreeNode call at the top of
                    // this slot.
                    ImGui.TreePop();
                }
            }
        }
        ImGui.PopItemWidth();
    }

    /// <summary>
    /// Draws a floating, input-less info window over each GENERAL entity up to and including
    /// HighestActiveMaxPossible, filtered by name the same way as CreateImGui. It shows name,
    /// position, velocity, facing, carry links, health and controller state. Its edits always write
    /// straight into the arrays, even when server is true, because that flag only changes the
    /// header text.
    /// </summary>
    public static void CreateImguiInfoBoxes(EntitySystem system, string search, bool server = false)
    {
        for (int y = 0; y <= system.HighestActiveMaxPossible; y++)
        {
            if (system.Mask[y].HasFlags(Shared.Entity.Components.Component.GENERAL))
            {
                ref var general = ref system.General[y];
                if (!string.IsNullOrWhiteSpace(search) && !general.Name.Contains(search))
                {
                    continue;
                }
                // World to screen: the height Z is subtracted from Y so raised entities are drawn
                // higher, then the camera position is subtracted.
                Vector2 position = new Vector2(general.Position.X, general.Position.Y - general.Position.Z) - new Vector2(Globals.Game.Camera.CurrentX, Globals.Game.Camera.CurrentY);

                // Adds half the viewport in world units and then scales, which gives screen =
                // (world − camera) × scale + viewport / 2. Example: X=100, Y=50, Z=10, camera
                // (80,20), viewport 800×600, scale 2: (100,40)−(80,20)=(20,20);
                // +(200,150)=(220,170); ×2=(440,340).
                ImGui.SetNextWindowPos((position + new Vector2(Globals.GraphicsDevice.Viewport.Width / (Globals.Game.Camera.XScale * 2), Globals.GraphicsDevice.Viewport.Height / (Globals.Game.Camera.YScale * 2))) * new Vector2(Globals.Game.Camera.XScale, Globals.Game.Camera.YScale));
                ImGui.SetNextWindowBgAlpha(0.2f);
                // The window is named by the entity Id, so each entity keeps its own window.
                // NoInputs means the mouse passes through, so the widgets inside display values
                // but cannot be clicked.
                ImGui.Begin($"{general.Id}",
                     ImGuiWindowFlags.NoTitleBar |
                     ImGuiWindowFlags.NoResize |
                     ImGuiWindowFlags.NoMove |
                     ImGuiWindowFlags.NoInputs |
                     ImGuiWindowFlags.AlwaysAutoResize);
                ImGui.SeparatorText($"{(server ? "Server" : "Client")} Eid {y}");
                ImGui.InputText("Name", ref general.Name, 32);
                ImGuiAssist.DragFloat("Position3d", ref general.Position, 1, float.MinValue, float.MaxValue);
                ImGuiAssist.DragFloat("Velocity", ref general.Velocity, 1, float.MinValue, float.MaxValue);
                // First number is the speed (vector length). The bracketed number is the dot
                // product of the velocity with the vector DirectionToVector3 gives for Direction.
                // Both are shown to three decimals.
                ImGui.Text($"Velocity:{general.Velocity.Length():n3} ({Vector3.Dot(VectorExtension.DirectionToVector3(general.Direction), general.Velocity):n3})");
                ImGui.SetNextItemWidth(96);
                ImGui.InputFloat("Direction", ref general.Direction, 1, 1);
                if (system.Mask[y].HasFlags(Shared.Entity.Components.Component.MOVABLE))
                {
                    ImGui.Text($"IsThrown:{system.Movable[y].IsThrown}");
                    ImGui.Text($"Carrier:{system.Movable[y].CarrierId}");
                }
                if (system.Mask[y].HasFlags(Shared.Entity.Components.Component.CARRIER))
                {
                    ImGui.Text($"Carried:{system.Carrier[y].CarriedId}");
                }
                if (system.Mask[y].HasFlags(Shared.Entity.Components.Component.HEALTH))
                {
                    ImGui.SetNextItemWidth(50);
                    // Health and MaxHealth are drawn as two narrow fields on one line, which reads
                    // as "health / max".
                    ImGui.InputFloat("/", ref system.HealthComponent[y].Health);
                    ImGui.SameLine();
                    ImGui.SetNextItemWidth(50);
                    ImGui.InputFloat("Health", ref system.HealthComponent[y].MaxHealth);
                }
                if (system.Mask[y].HasFlags(Shared.Entity.Components.Component.CONTROLLER))
                {
                    var controller = system.ControllerComponent[y].Controller;
                    if (controller is not null)
                    {
                        if (ImGui.TreeNode($"{controller.GetType().Name} ({controller.State})"))
                        {
                            CreateControllerImGui(controller);
                            system.ControllerComponent[y].Ai?.CreateImGui();
                            ImGui.TreePop();
                            // Runs only while the controller node is expanded. If the controller's
                            // current task is a path-find task, a marker circle is drawn at its
                            // goal position.
                            if (controller is EntityControllerBase controllerBase && controllerBase.CurrentTask is PathFindTask pathFindTask)
                            {
                                VisualDebug.Circle(pathFindTask.GoalPosition, 4, 0);
                            }
                        }
                    }
                }
                ImGui.End();
            }
        }
    }

    /// <summary>
    /// Draws a threat list window for slots below HighestActive whose mask is checked against
    /// AGGRESSIVE combined with GENERAL. A window is opened only when both the threat table and its
    /// entity collection exist. The camera transform is the same as in CreateImguiInfoBoxes,
    /// written out step by step.
    /// </summary>
    public static void CreateImguiThreatBoxes(EntitySystem system, string search)
    {
        for (int y = 0; y < system.HighestActive; y++)
        {
            if (system.Mask[y].HasFlags(Shared.Entity.Components.Component.AGGRESSIVE | Shared.Entity.Components.Component.GENERAL))
            {
                ref var general = ref system.General[y];
                if (!string.IsNullOrWhiteSpace(search) && !general.Name.Contains(search))
                {
                    continue;
                }
                Vector2 position = new Vector2(general.Position.X, general.Position.Y - general.Position.Z);
                position -= new Vector2(Globals.Game.Camera.CurrentX, Globals.Game.Camera.CurrentY);
                position += new Vector2(Globals.GraphicsDevice.Viewport.Width / (Globals.Game.Camera.XScale * 2), Globals.GraphicsDevice.Viewport.Height / (Globals.Game.Camera.YScale * 2));
                position *= new Vector2(Globals.Game.Camera.XScale, Globals.Game.Camera.YScale);
                // Copies the component into a local. The loop below only reads from it.
                var aggressive = system.AggressiveComponent[y];
                if (aggressive.ThreatTable is not null && aggressive.ThreatTable.ThreateningEntities is not null)
                {
                    ImGui.SetNextWindowPos(position);
                    ImGui.SetNextWindowBgAlpha(0.2f);
                    ImGui.Begin($"{general.Id}",
                         ImGuiWindowFlags.NoTitleBar |
                         ImGuiWindowFlags.NoResize |
                         ImGuiWindowFlags.NoMove |
                         ImGuiWindowFlags.NoInputs |
                         ImGuiWindowFlags.AlwaysAutoResize);
                    ImGui.Text($"Eid: {y}");
                    // Any exception thrown while listing threats is discarded. Control then still
                    // reaches ImGui.End, so the Begin/End pair stays matched and the rest of the
                    // frame keeps drawing.
                    try
                    {
                        foreach (var (wrapper, threat) in aggressive.ThreatTable.ThreateningEntities)
                        {
                            ImGui.Text($"Name {wrapper.Name}, Eid {wrapper.Eid}, Removed {wrapper.Removed}, Id {wrapper.Id}");
                            // Only the first element of each threat value is shown, formatted with
                            // the invariant culture so the decimal separator does not depend on
                            // locale.
                            ImGui.Text("Threat " + threat.Item1.ToString(CultureInfo.InvariantCulture));
                            ImGui.Text("----------------------------");
                        }
                    }
                    catch { }
                    ImGui.End();
                }
            }
        }
    }

    /// <summary>
    /// Shared controller panel used by the tree view and the info boxes; a null controller draws
    /// nothing. State and Timer are edited by ref on the controller. Parameters appear in a fixed
    /// 210×200 scrolling child only when the dictionary is non-empty. The controller's own
    /// CreateImGui is called last, so its widgets appear below the common ones.
    /// </summary>
    public static void CreateControllerImGui(AbstractController? controller)
    {
        if (controller is null) return;
        ImGui.InputInt("State", ref controller.State);
        ImGui.InputFloat("Timer", ref controller.Timer);
        if (controller.Parameters.Dictionary.Count > 0)
        {
            ImGui.BeginChild("parameters", new Vector2(210, 200));
            foreach (var pair in controller.Parameters.Dictionary)
            {
                ImGui.Text(pair.Key + ": " + pair.Value);
            }
            ImGui.EndChild();
        }

        controller.CreateImGui();
    }

    /// <summary>
    /// Opens a window showing each aura's ToString() for every GENERAL slot below HighestActive,
    /// with no name filter and no background alpha change. It uses the same Id-named windows and
    /// the same world-to-screen transform as the other info boxes.
    /// </summary>
    public static void CreateAuraImguiInfoBoxes(EntitySystem system)
    {
        for (int y = 0; y < system.HighestActive; y++)
        {
            if (system.Mask[y].HasFlags(Shared.Entity.Components.Component.GENERAL))
            {
                ref var general = ref system.General[y];
                Vector2 position = new Vector2(general.Position.X, general.Position.Y - general.Position.Z);
                position -= new Vector2(Globals.Game.Camera.CurrentX, Globals.Game.Camera.CurrentY);
                position += new Vector2(Globals.GraphicsDevice.Viewport.Width / (Globals.Game.Camera.XScale * 2), Globals.GraphicsDevice.Viewport.Height / (Globals.Game.Camera.YScale * 2));
                position *= new Vector2(Globals.Game.Camera.XScale, Globals.Game.Camera.YScale);
                ImGui.SetNextWindowPos(position);
                ImGui.Begin($"{general.Id}",
                     ImGuiWindowFlags.NoTitleBar |
                     ImGuiWindowFlags.NoResize |
                     ImGuiWindowFlags.NoMove |
                     ImGuiWindowFlags.NoInputs |
                     ImGuiWindowFlags.AlwaysAutoResize);
                ImGui.Text($"Eid: {y}");
                // Slots whose Auras is null still get a window, showing only the slot index.
                if (general.Auras is not null)
                {
                    foreach (var aura in general.Auras)
                    {
                        ImGui.Text(aura.ToString());
                    }
                }
                ImGui.End();
            }
        }
    }
}
