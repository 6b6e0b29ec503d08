/*
 * Handles the start of a raid from an item on the client. CanCast checks, in order, the item, the
 * args, the raid id, the running raids, the required reward and the known towns. When all pass, it
 * shows a confirmation modal whose confirm button sends a war declaration for the item's instance.
 * The check then still reports Error, so the raid request leaves the client only through that
 * confirm callback. GetToolTipText names the raid with its indefinite-form translation.
 */
using Calratec.Combat;
using Calratec.CalratecUI;
using Calratec.CalratecUI.Components;
using Calratec.CalratecUI.Containers;
using Calratec.CalratecUI.Windows;
using Calratec.GameModels.Services;
using FontStashSharp.RichText;
using System.Text;
using Shared.Combat.Spells.Casting;
using Shared.Combat.Spells.Parameters;
using Shared.Combat.Spells;
using Shared.Data;
using Shared.Helpers;
using Shared.Text;
using Calratec.CandideUI;
using Calratec.CandideUI.Components;
using Calratec.CandideUI.Containers;
using Calratec.CandideUI.Windows;

namespace Calratec.GameModels.Models.Spells
{
    public class StartRaidSpell : AbstractSpell
    {
        public override CanCastSpellResult CanCast(SpellCastingContext context)
        {
            if (context.ItemData == null)
            {
                return CanCastSpellResult.NotCastRequirementsMet;
            }

            if (context.SpellTypeArgs is not StartRaidSpellArgs startRaidSpellArgs)
            {
                return CanCastSpellResult.NotCastRequirementsMet;
            }

            if (!RaidDataBase.DataMap.ContainsKey(startRaidSpellArgs.RaidId))
            {
                return CanCastSpellResult.NotCastRequirementsMet;
            }

            // Any raid in GameState that is not Inactive blocks a new one with Error, unlike the
            // other checks, which give NotCastRequirementsMet.
            foreach (var raidInstanceModel in GameState.Raids.Values)
            {
                if (raidInstanceModel.State != Shared.Models.Raids.RaidInstanceModel.RaidState.Inactive)
                {
                    return CanCastSpellResult.Error;
                }
            }

            // A null RequiredRewardId means no reward is needed.
            if (startRaidSpellArgs.RequiredRewardId != null && !GameState.UnlockedRewards.Contains(startRaidSpellArgs.RequiredRewardId))
            {
                return CanCastSpellResult.NotCastRequirementsMet;
            }

            // At least one town must be known.
            if (GameState.Towns.Count == 0)
            {
                return CanCastSpellResult.NotCastRequirementsMet;
            }

            // If this lookup still yields null despite the DataMap key check above, the result is
            // also NotCastRequirementsMet.
            var raidData = RaidDataBase.GetRaidOrNull(startRaidSpellArgs.RaidId);
            if (raidData == null)
            {
                return CanCastSpellResult.NotCastRequirementsMet;
            }

            var msg = StringDefinitions.GetFormatString("Raid_StartRaidQuestion", raidData.NameIndefiniteFormKey.GetTranslation());
            // The modal content stacks, at most 300 wide, the centred and wrapped question and the
            // warning label loaded by string id, with a margin of (0, 12, 0, 12).
            var vp = new CandideVerticalStackPanel
            {
                MaxWidth = 300,
            };
            vp.AddChild(new CandideTextLabel
            {
                Text = msg,
                Wrap = true,
                HorizontalAlignment = HorizontalAlignment.Center,
                TextAlign = TextHorizontalAlignment.Center,
            }, false);
            vp.AddChild(new CandideTextLabel
            {
                StringId = "Raid_StartRaidQuestion_Warning",
                Wrap = true,
                Margin = new CandideThickness(0, 12, 0, 12),
                HorizontalAlignment = HorizontalAlignment.Center,
                TextAlign = TextHorizontalAlignment.Center,
            }, false);

            CandideModalWindow.ShowCustomModal(Globals.Game.ModeManager.CandideDesktop, vp, () =>
            {
                // .Value relies on the non-null ItemData check at the top of CanCast. The cancel
                // callback does nothing.
                RaidsService.Send_UseWarDeclaration(context.ItemData.Value.ItemInstance.Id);
            }, () =>
            {
            });

            // Error is returned even after the modal opens, so every CanCast call that passes all
            // checks shows a new modal.
            return CanCastSpellResult.Error;
        }

        public override void GetToolTipText(StringBuilder sb, object? spellArgs)
        {
            if (spellArgs is not StartRaidSpellArgs startRaidSpellArgs)
            {
                return;
            }

            var raidData = RaidDataBase.GetRaidOrNull(startRaidSpellArgs.RaidId);
            if (raidData == null)
            {
                return;
            }

            // Appends the text without a trailing newline.
            sb.Append(StringDefinitions.GetFormatString("Spell_RaidStart", raidData.NameIndefiniteFormKey.GetTranslation()));
        }

        protected override void Cast(ClientProjectileSystem projectileSystem, SpellCastingContext context, CastSpellArgs castSpellArgs)
        {
            if (context.SpellTypeArgs is not StartRaidSpellArgs startRaidSpellArgs)
            {
                return;
            }

            if (context.ItemData == null)
            {
                return;
            }
        }
    }
}
