/*
 * Heals one target entity on the client and builds the heal spell's tooltip. CanCast checks that
 * the caster and target exist in GameState.Entities and that the caster has no blocking aura. Cast
 * scales the instant heal by the caster's HealingDoneModifier stat and applies it. It shows number
 * and health bar feedback only when the local player is the target, and it spawns healing
 * particles. GetToolTipText lists the instant heal, heal over time and applied auras from
 * HealSpellArgs.
 */
using Calratec.Combat;
using Calratec.Combat.Projectiles;
using Calratec.GameModels.Managers;
using Calratec.Graphics;
using Calratec.Sound;
using Microsoft.Xna.Framework;
using Shared.ActionInProgress;
using Shared.Combat.Projectiles;
using Shared.Combat.Spells;
using Shared.Combat.Spells.Casting;
using Shared.Combat.Spells.Parameters;
using Shared.Data;
using Shared.Entity.Components;
using Shared.Helpers;
using Shared.Models.Auras;
using Shared.Text;
using System;
using System.Globalization;
using System.Linq;
using System.Text;
using Calratec.Database;
using Calratec.Multiplayer;
using DorleZa.Shared.Helpers;
using Drawable = Calratec.Graphics.Drawable;
using General = Calratec.Graphics.General;
using Velocity = Calratec.Graphics.Velocity;

namespace Calratec.GameModels.Models.Spells;

public class HealSpell : AbstractSpell
{
	public override CanCastSpellResult CanCast(SpellCastingContext context)
	{
		if(context.SpellTypeArgs is not HealSpellArgs args)
		{
			return CanCastSpellResult.Fail;
		}

		// A missing caster or target, or a target id not found in GameState.Entities, is reported
		// as EntityDoesntExist rather than Fail.
		if(context.CastingEntity == null)
		{
			return CanCastSpellResult.EntityDoesntExist;
		}

		if(context.Target == null)
		{
			return CanCastSpellResult.EntityDoesntExist;
		}
		else
		{
			if (!GameState.Entities.ContainsKey(context.Target.Value))
			{
				return CanCastSpellResult.EntityDoesntExist;
			}
		}

		// A null or empty BlockingAuraId turns the aura check off.
		if (!string.IsNullOrEmpty(args.BlockingAuraId) && AuraManager.EntityHasAura(args.BlockingAuraId, context.CastingEntity))
		{
			return CanCastSpellResult.EntityBlocked;
		}
		
		return CanCastSpellResult.Success;
	}

	protected override void Cast(ClientProjectileSystem projectileSystem, SpellCastingContext context, CastSpellArgs castSpellArgs)
	{
		var args = (HealSpellArgs)context.SpellTypeArgs;

		var caster = context.CastingEntity;

		if(context.Target == null)
		{
			return;
		}

		if(!GameState.Entities.TryGetValue(context.Target.Value, out var target))
		{
			return;
		}

		// Starts at 1, so a caster without the Stats component heals for the base amount. For
		// example, InstantHeal 20 with a HealingDoneModifier of 1.5 gives 30.
		var healingModifier = 1.0f;

		if(caster.Mask.HasFlags(Component.Stats))
		{
			healingModifier *= caster.Stats.Get("HealingDoneModifier");
		}

		var healAmount = args.InstantHeal * healingModifier;

		// A zero or negative result, such as one from a zero modifier, stops here before any heal
		// or particles.
		if(healAmount <= 0)
		{
			return;
		}

		var healed = target.Heal(healAmount);

		// HiddenHealing suppresses the floating number and the health bar update, but the
		// particles below still spawn.
		if (!args.HiddenHealing)
		{
			if (PlayerHelper.IsLocalPlayer(target))
			{
				// The floating text shows the requested amount. The health bar gets the value
				// returned by Heal, and only when it is positive.
				FloatingTextSystem.AddNewHealText(healAmount, target);

				if (healed > 0)
				{
					Globals.Game.Healthbar.Healed(healed);
				}
			}
		}

		// Five particles start at random offsets around the target (X from -10 to 10, Y from 0 to
		// 10, Z from 0 to 16). They move along Z at 20 and fade over a FadeTime equal to their
		// MaxLifeLength of 2.
		for (int i = 0; i < 5; i++)
		{
			int entityId = ParticleSystem.NewParticle();

			ParticleSystem.Mask[entityId] = ParticleMasks.Velocity |
											ParticleMasks.Drawable |
											ParticleMasks.Fade;

			ParticleSystem.General[entityId] = new General
			{
				TimeScale = 1f,
				MaxLifeLength = 2f
			};

			ParticleSystem.Position[entityId] = new Calratec.Graphics.Position
			{
				Angle = 0f,
				Vector = target.Position + new Vector3(
					RandomHelper.NextFloat(Globals.Random, -10, 10),
					RandomHelper.NextFloat(Globals.Random, 0f, 10f),
					RandomHelper.NextFloat(Globals.Random, 0f, 16f))
			};

			ParticleSystem.Velocity[entityId] = new Velocity
			{
				Vector = new Vector3(0, 0, 20)
			};

			ParticleSystem.Drawable[entityId] = new Drawable
			{
				Color = Vector4.One,
				SortOffset = 20.0f,
				Vertical = true,
				Sprite = ParticleSprites.Health2,
				Offset = Vector3.Zero,
				Frame = 0
			};

			ParticleSystem.Fade[entityId] = new Fade
			{
				FadeTime = 2.0f,
				Type = Fade.FadeType.FadeOverTime
			};
		}
	}
	
	public override void GetToolTipText(StringBuilder sb, object spellArgs)
	{
		if (spellArgs is not HealSpellArgs args)
		{
			return;
		}

		if (args.InstantHeal > 0)
		{
			sb.AppendLine(
				string.Format(
					StringDefinitions.GetString("Spell_Heal"), 
					args.InstantHeal));
		}

		// The heal-over-time line appears only when both amount and time are positive and the
		// aura:slow_heal aura is defined.
		if(args.SlowHeal > 0f
			&& args.SlowHealTime > 0
			&& AuraDataBase.GetAuraOrNull("aura:slow_heal") != null)
		{
			sb.AppendLine(
				StringDefinitions.GetFormatString(
					"Aura_HealOverTime", 
					args.SlowHeal.ToString(CultureInfo.InvariantCulture), 
					TimeTextHelper.SecondsToDescriptionText(args.SlowHealTime)));
		}

		var auraIds = args.ApplyAuraIds;

		if (auraIds != null)
		{
			foreach (var auraId in auraIds)
			{
				// Blank or whitespace aura ids are skipped.
				if (!string.IsNullOrWhiteSpace(auraId))
				{
					var aura = AuraDataBase.GetAuraOrMissing(auraId);
					var displayId = aura.AuraDisplayId;
					if (displayId != null)
					{
						var display = AuraDisplayInfoDataBase.GetDisplayInfoOrNull(displayId);

						if (display != null)
						{
							// An aura with a named display entry gets a gain line. Unless
							// SimplifiedItemTooltip is set, an indented full description follows.
							// The loop then continues to the next id.
							if (display.Name is { } name)
							{
								if (display.SimplifiedItemTooltip)
								{
									sb.AppendLine(StringDefinitions.GetFormatString("Spell_List_Item_Gain", name.GetTranslation()));
								}
								else
								{
									sb.AppendLine(StringDefinitions.GetFormatString("Spell_List_Item_Gain", name.GetTranslation()));

									sb.Append("    ");

									 aura.GetTextDescription(
										sb, 
										new ApplyAuraContext
										{
											SpellBridge = ClientSpellManagerBridge.Instance,
											OwnerEntityId = GameState.LocalPlayer.EntityId
										});
								}
								continue;
							}
						}
					}
					// Reached when the aura has no display id, no display entry or no name. It
					// writes a generic effect line followed by the indented description.
					sb.AppendLine(StringDefinitions.GetString("Spell_List_Item_Effect"));

					sb.Append("    ");

					aura.GetTextDescription(
						sb,
						new ApplyAuraContext
						{
							SpellBridge = ClientSpellManagerBridge.Instance,
							OwnerEntityId = GameState.LocalPlayer.EntityId
						});
				}
			}

		}
	}
}
