/*
 * Draws the boss and raid progress bars stacked at the top centre of the screen, draws their
 * titles in a separate text pass, and builds a debug panel for the Talos boss. Update advances the
 * approach timer of each approaching raid, and Draw then reads that timer as the raid's fill. Draw
 * and DrawText each walk active boss fights first and raids second. Both share one row counter
 * through a ref parameter, so each new bar or title lands one row lower. A loop stops once its
 * helper reports that the fourth row has been used. All state lives in GameState; the class keeps
 * none.
 */
using Calratec.Entities.Controllers.Other.Cyclops;
using Calratec.Graphics.Fonts;
using Calratec.LegacyUI;
using ObteRa.Models.Boss;
using ImGuiNET;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Shared.Data;
using Shared.Data.DataModels;
using Shared.Entity;
using Shared.Entity.Base;
using Shared.Entity.Components;
using Shared.Models.Raids;
using Shared.Text;

namespace Calratec.GameModels.Systems;

public static class BossSystem
{
    public static void Update(float dt)
    {
        foreach (var raid in GameState.Raids.Values)
        {
            // Only the Approaching state accumulates time, and Timer is the numerator of the
            // approach bar in Draw: 5 seconds into a 20 second ApproachingTime gives a
            // quarter-filled bar.
            if (raid.State == RaidInstanceModel.RaidState.Approaching)
                raid.Timer += dt;
        }
    }

    public static void Draw(SpriteBatch batch)
    {
        // The origin is the horizontal centre of the viewport at its top edge; DrawBigHealthBar
        // offsets each row down from it.
        var position = new Vector2(batch.GraphicsDevice.Viewport.Width / 2f, 0);
        // Row counter shared by both loops below; it keeps rising across boss fights and raids, so
        // raid bars are placed under any boss bars.
        int index = 0;
        float yOffset = 30f;

        foreach (var fight in GameState.ActiveBossFights.Values)
        {
            // Fraction of health left; a boss at full health gives 1 and a full bar.
            var progress = fight.CurrentHealth / fight.MaxHealth;

            if (fight.BossId == "boss:cyclops")
            {
                if (GameState.Entities.TryGetValue(fight.BossEntityId, out var e))
                {
                    // Only in the TwoFingers state do the arms get their own bars, drawn at each
                    // arm rather than in a row, so they do not advance index.
                    if (e.Controller is CyclopsArenaController cyclopsController && cyclopsController.State == CyclopsArenaController.CyclopsState.TwoFingers)
                    {
                        var leftArm = cyclopsController.LeftArm;

                        if (leftArm != null && leftArm.Squeezing)
                        {
                            var leftArmEntity = leftArm.Entity;
                            // Converts the arm's world position to screen space with the camera
                            // matrix, so the small bar follows the arm on screen.
                            var leftArmPosition = Vector2.Transform(leftArmEntity.Position2, Globals.Game.Camera.GetMatrix());


                            var healthBarWidth = 100f;
                            // Fill drops with the damage taken since full health, measured against
                            // SqueezeAttackArmHealth: MaxHealth 500, Health 450 and
                            // SqueezeAttackArmHealth 200 give 1 - 50/200 = 0.75, and once the
                            // damage reaches 200 the clamp holds the bar at 0.
                            var leftArmProgress = MathHelper.Clamp(1f - (leftArmEntity.MaxHealth - leftArmEntity.Health) / (leftArm.SqueezeAttackArmHealth), 0f, 1f);
                            FillBarRenderer.DrawFillBar(batch, leftArmPosition, healthBarWidth, leftArmProgress, FillBarRenderer.FillColor.Red, FillBarRenderer.HorizontalAlignment.Center, Globals.InterfaceScale, 0f);
                        }

                        var rightArm = cyclopsController.RightArm;

                        if (rightArm != null && rightArm.Squeezing)
                        {
                            var rightArmEntity = rightArm.Entity;
                            var rightArmPosition = Vector2.Transform(rightArmEntity.Position2, Globals.Game.Camera.GetMatrix());


                            var healthBarWidth = 100f;
                            // Same formula as the left arm, applied to the right arm's entity.
                            var rightArmProgress = MathHelper.Clamp(1f - (rightArmEntity.MaxHealth - rightArmEntity.Health) / (rightArm.SqueezeAttackArmHealth), 0f, 1f);
                            FillBarRenderer.DrawFillBar(batch, rightArmPosition, healthBarWidth, rightArmProgress, FillBarRenderer.FillColor.Red, FillBarRenderer.HorizontalAlignment.Center, Globals.InterfaceScale, 0f);
                        }
                    }
                }
            }

            // Boss bars are red with gold laurel ends; a true result means the fourth row was just
            // drawn, and it ends this loop.
            var result = DrawBigHealthBar(batch, position, yOffset, progress, ref index, FillBarRenderer.FillColor.Red, FillBarRenderer.StyleColor.Gold, FillBarRenderer.EndStyle.LaurelsStraight);
            if (result)
                break;
        }

        foreach (var raid in GameState.Raids.Values)
        {
            if (raid.State == RaidInstanceModel.RaidState.Attacking)
            {
                // An attacking raid shows what remains: CurrentProgress 30 of RequiredProgress 120
                // gives 1 - 0.25 = 0.75, so the bar drains as the raid advances.
                var progress = 1 - raid.CurrentProgress / raid.RequiredProgress;

                // Raid bars use a gold fill and silver trim, where boss bars use red and gold.
                var result = DrawBigHealthBar(batch, position, yOffset, progress, ref index, FillBarRenderer.FillColor.Gold, FillBarRenderer.StyleColor.Silver, FillBarRenderer.EndStyle.LaurelsStraight);
                if (result)
                    break;
            }
            else if (raid.State == RaidInstanceModel.RaidState.Approaching)
            {
                // An approaching raid's bar fills up instead, driven by the timer that Update
                // advances.
                var progress = raid.Timer / raid.ApproachingTime;

                var result = DrawBigHealthBar(batch, position, yOffset, progress, ref index, FillBarRenderer.FillColor.Gold, FillBarRenderer.StyleColor.Silver, FillBarRenderer.EndStyle.LaurelsStraight);
                if (result)
                    break;
            }
        }
    }

    private static bool DrawBigHealthBar(SpriteBatch batch, Vector2 position, float yOffset, float progress, ref int index, FillBarRenderer.FillColor fillColor, FillBarRenderer.StyleColor styleColor, FillBarRenderer.EndStyle endStyle)
    {
        // Main bars are 400 wide, against 100 for the arm bars.
        const float healthBarWidth = 400f;

        // Row n sits 40 + 30n units below the top, scaled by the interface scale; with scale 1,
        // row 2 is at y = 100.
        var pos = position + new Vector2(0, 40 + index * yOffset) * Globals.InterfaceScale;
        FillBarRenderer.DrawFillBar2(batch, pos, healthBarWidth, FillBarRenderer.HorizontalAlignment.Center, Globals.InterfaceScale, styleColor, endStyle, progress, fillColor, 0f, fillColor, 0f, fillColor);
        // Incrementing after drawing makes index the count of rows used, and returning true at 4
        // caps a loop at four rows.
        index++;
        if (index > 3)
            return true;

        return false;
    }

    public static void DrawText(SpriteBatch batch)
    {
        // Uses the same origin and spacing as Draw, so each title sits on the row of its bar.
        var position = new Vector2(batch.GraphicsDevice.Viewport.Width / 2f, 0);
        int index = 0;
        float yOffset = 30f;

        foreach (var fight in GameState.ActiveBossFights.Values)
        {
            // A fight whose boss id has no data gets no title and does not advance index.
            var bossData = BossDataBase.GetBossOrNull(fight.BossId);
            if (bossData != null)
            {
                var name = bossData.Name.GetTranslation();
                var result = DrawBigHealthBarText(batch, position, yOffset, name, ref index);

                if (result)
                    break;
            }
        }

        foreach (var raid in GameState.Raids.Values)
        {
            if (raid.State == RaidInstanceModel.RaidState.Attacking)
            {
                // A raid without data is skipped and does not advance index.
                var raidData = RaidDataBase.GetRaidOrNull(raid.RaidDataId);

                if (raidData == null)
                    continue;

                var name = raidData.NameKey.GetTranslation();

                if (GameState.Towns.TryGetValue(raid.TargetTownId, out var value))
                {
                    var townName = value.Model.GetLocalizedName();
                    // The town name goes one row lower through a copy of the counter, so the
                    // shared index is not advanced and the helper's result is ignored.
                    var index2 = index + 1;
                    DrawBigHealthBarText(batch, position, yOffset, townName, ref index2);
                }

                var result = DrawBigHealthBarText(batch, position, yOffset, name, ref index);
                if (result)
                    break;
            }
            else if (raid.State == RaidInstanceModel.RaidState.Approaching)
            {
                // Approaching raids show a fixed localized label in place of the raid's own name.
                var name = StringDefinitions.GetString("Raid_UI_Approaching");

                if (GameState.Towns.TryGetValue(raid.TargetTownId, out var value))
                {
                    var townName = value.Model.GetLocalizedName();
                    var index2 = index + 1;
                    DrawBigHealthBarText(batch, position, yOffset, townName, ref index2);
                }

                var result = DrawBigHealthBarText(batch, position, yOffset, name, ref index);
                if (result)
                    break;
            }
        }
    }

    private static bool DrawBigHealthBarText(SpriteBatch batch, Vector2 position, float yOffset, string name, ref int index)
    {
        var pos = position + new Vector2(0, 40 + index * yOffset) * Globals.InterfaceScale;

        var font = FontManager.OculiDisplayOutline.RenderFont;
        // Half the measured width is subtracted to centre the text, so text 200 wide starts 100
        // left of centre; the text is also raised by 17.5 units times the interface scale.
        var textWidth = font.MeasureString(name).X / 2;
        var textPos = pos + new Vector2(-textWidth, -35 * Globals.InterfaceScale / 2);
        // Glyph scale stays at one; only the position uses the interface scale.
        var scale = Vector2.One;

        font.DrawText(batch, name, textPos, Color.White, 0, new Vector2(), scale, 0, 0, 0f, default, default, 0);

        index++;
        if (index > 3)
            return true;

        return false;
    }

    public static void CreateImGui()
    {
        // Runs each frame in ImGui's immediate mode and adds a Talos section for every animated
        // entity whose controller is a TalosArenaController.
        foreach (var e in GameState.Entities.Values)
        {
            if (e.Mask.HasFlags(Component.Animation))
            {
                if (e.Controller is Calratec.Entities.Controllers.Talos.TalosArenaController)
                    TalosImgui(e);
            }
        }
    }

    private static void TalosImgui(EntityWrapper entity)
    {
        // Captures only the entity id and queues work on the server debug system. When that work
        // runs, it looks up the server entity with the same id, and if its controller is a
        // ServerTalosArenaController it passes the code to Cheat; otherwise nothing happens.
        void SendCheat(int cheat)
        {
            var entityId = entity.Id;
            ObteRa.ServerSystems.ServerDebugSystem.Queue(() =>
            {
                if(ObteRa.ServerGameState.Entities.TryGetValue(entityId, out var model))
                {
                    var entityWrapper = model.EntityWrapper;

                    if(entityWrapper != null)
                    {
                        if(entityWrapper.Controller is ObteRa.Entities.ControllerSets.Talos.ServerTalosArenaController controller)
                        {
                            controller.Cheat(cheat);
                        }
                    }
                }
            });
        }

        ImGui.SeparatorText("Talos");

        // ImGui.Button returns true on the frame it is clicked, so each press queues one cheat.
        // The codes do not follow button order: Beat Phase 2 sends 1 and End Phase 1 sends 5.
        if (ImGui.Button("Beat Phase 1"))
        {
            SendCheat(0);
        }

        if (ImGui.Button("End Laser Wall Phase"))
        {
            SendCheat(2);
        }

        if (ImGui.Button("End Lever Phase"))
        {
            SendCheat(3);
        }

        if (ImGui.Button("Beat Phase 2"))
        {
            SendCheat(1);
        }

        if (ImGui.Button("End Phase 1"))
        {
            SendCheat(5);
        }

        if (ImGui.Button("Start Phase 2"))
        {
            SendCheat(4);
        }

        if (ImGui.Button("Start Dying"))
        {
            SendCheat(6);
        }
    }
}
