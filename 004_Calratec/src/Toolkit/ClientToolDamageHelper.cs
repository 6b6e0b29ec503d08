/*
 * Handles client-side damage to trees and rocks. Each handler looks up the local player's
 * woodcutting or mining skill, then passes the source's stats and equipped slots to
 * ToolDamageHelper.HandleResourceDamage with the matching equipment type, axe or pickaxe. The
 * outcome it returns decides three things: whether the hit is tagged with the skill ID, whether
 * the local player sees a missing-tool warning, and whether the hit animation plays. The two
 * handlers differ in their text and animation keys and in the eighth argument passed to the shared
 * helper.
 */
using DorleZa.Shared.Helpers;
using Calratec.Graphics.VFX;
using Calratec.GameModels;
using Calratec.Multiplayer;
using Shared.Combat;
using Shared.Entity;
using Shared.Entity.Components;
using Shared.Helpers;
using Shared.Models.Items;
using Shared.Models.Stats;
using Shared.Text;

namespace Calratec.Toolkit;

public static class ClientToolDamageHelper
{
    public static void HandleTreeToolDamage(EntityWrapper damagedEntity, DamageResult damageResult, bool requireTool)
    {
        var isLocalPlayer = damageResult.SourceEntityId == GameState.LocalPlayer.EntityId;

        // Only the local player's skill is looked up. For any other source the skill stays null,
        // and the AssociatedSkillId step below is skipped.
        var woodcuttingSkill = isLocalPlayer
            ? GameState.LocalPlayer.Character.Character.Skills.CharacterSkills["skill:woodcutting"]
            : null;
        
        // The property pattern also rejects a null SourceEntity. Stats are passed only when the
        // entity's mask carries the Stats component; otherwise the value is null.
        var sourceEntityStats = damageResult.SourceEntity is { Mask: var damageMask } && damageMask.HasFlags(Component.Stats)
            ? damageResult.SourceEntity.Stats
            : null as EntityStats?;

        // For trees, requireTool is passed twice, as both the seventh and eighth arguments.
        var damageResultReport = ToolDamageHelper.HandleResourceDamage(
            EquipmentType.Axe,
            damagedEntity,
            damageResult.SourceEntity,
            sourceEntityStats,
            PlayerHelper.GetPlayerEquipment(damageResult.SourceEntity)?.Model.InventorySlots,
            damageResult,
            requireTool,
            requireTool,
            multiplier: 1f,
            skillsCharacterSkill: woodcuttingSkill
        );

        // On Success the hit records the woodcutting skill ID; any other outcome sets it to null,
        // so a hit that failed carries no skill.
        if (woodcuttingSkill != null)
        {
            damageResult.DamageInfo.AssociatedSkillId =
                damageResultReport.Outcome == ToolDamageResult.ToolDamageOutcome.Success
                    ? woodcuttingSkill.SkillId
                    : null;
        }
            
        // When no tool is required, a NotHoldingTool outcome falls through instead, and nothing is
        // drawn because only Success plays the animation.
        if (requireTool && damageResultReport.Outcome == ToolDamageResult.ToolDamageOutcome.NotHoldingTool)
        {
            if (PlayerHelper.IsLocalPlayer(damageResult.SourceEntity))
            {
                // The warning is shown only when the source is the local player, drawn 32 pixels
                // above the target's screen position.
                Graphics.FloatingTextSystem.AddNewFloatText(StringDefinitions.GetString("Gui_AxeWarning"),
                    damagedEntity.Position.ToScreenSpace() + new Microsoft.Xna.Framework.Vector2(0, -32), Microsoft.Xna.Framework.Color.White, "tool_warning");
            }
                    
            // Returning here means the hit animation never plays when the tool is missing.
            return;
        }

        if (damageResultReport.Outcome == ToolDamageResult.ToolDamageOutcome.Success)
        {
            VfxPlayer.PlaySpacAnimation("hit:axe", damagedEntity.GetHitPosition(damageResult.DamageInfo));
        }
    }

    public static void HandleRockToolDamage(EntityWrapper damagedEntity, DamageResult damageResult, bool requireTool)
    {
        var isLocalPlayer = damageResult.SourceEntityId == GameState.LocalPlayer.EntityId;
        
        var miningSkill = isLocalPlayer
            ? GameState.LocalPlayer.Character.Character.Skills.CharacterSkills["skill:mining"]
            : null;
        
        // The eighth argument is true for every VFX type except WoodMelee, whereas the tree
        // handler passes requireTool there.
        var tickAlways = damageResult.DamageInfo.DamageVfx.Type != DamageVfxType.WoodMelee;

        var sourceEntityStats = damageResult.SourceEntity is { Mask: var damageMask } && damageMask.HasFlags(Component.Stats)
            ? damageResult.SourceEntity.Stats
            : null as EntityStats?;

        var damageResultReport = ToolDamageHelper.HandleResourceDamage(
            EquipmentType.Pickaxe,
            damagedEntity,
            damageResult.SourceEntity,
            sourceEntityStats,
            PlayerHelper.GetPlayerEquipment(damageResult.SourceEntity)?.Model.InventorySlots,
            damageResult,
            requireTool,
            tickAlways,
            multiplier: 1f,
            skillsCharacterSkill: miningSkill
        );
        
        if (miningSkill != null)
        {
            // Same rule as for trees: the mining skill ID is set on Success and cleared to null
            // otherwise.
            damageResult.DamageInfo.AssociatedSkillId =
                damageResultReport.Outcome == ToolDamageResult.ToolDamageOutcome.Success
                    ? miningSkill.SkillId
                    : null;
        }
            
        if (requireTool && damageResultReport.Outcome == ToolDamageResult.ToolDamageOutcome.NotHoldingTool)
        {
            if (PlayerHelper.IsLocalPlayer(damageResult.SourceEntity))
            {
                Graphics.FloatingTextSystem.AddNewFloatText(StringDefinitions.GetString("Gui_PickaxeWarning"),
                    damagedEntity.Position.ToScreenSpace() + new Microsoft.Xna.Framework.Vector2(0, -32), Microsoft.Xna.Framework.Color.White, "tool_warning");
            }
                    
            return;
        }
            
        if (damageResultReport.Outcome == ToolDamageResult.ToolDamageOutcome.Success)
        {
            VfxPlayer.PlaySpacAnimation("hit:pick", damagedEntity.GetHitPosition(damageResult.DamageInfo));
        }
        
    }
}
