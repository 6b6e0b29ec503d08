/*
 * Rewrites each hit on the cyclops eye into a fixed damage amount and draws the eye each frame as
 * layered sprites from the entity's sprite sheet. Setup links a CyclopsArenaController: its State
 * picks the hurt sound and whether the popped look is drawn, and its Body's in-hole offset shifts
 * every layer. Without Setup, _arena stays null, so hits play the "below" sound, the eye is drawn
 * unpopped and no offset is applied. The eyeball tint and the damage gate both read the cyclops
 * entries in GameState.ActiveBossFights.
 */
using System.Text;
using Calratec.GameModels;
using Calratec.Graphics;
using Calratec.Sound;
using DorleZa.Shared.Graphics;
using DorleZa.Shared.Helpers;
using DorleZa.Shared.Serialization.Attributes;
using ObteRa.Models.Boss;
using Microsoft.Xna.Framework;
using Shared.Combat;
using Shared.Entity.Base;

namespace Calratec.Entities.Controllers.Other.Cyclops;

public class CyclopsEyeController : AbstractController
{
    [Unmanaged] private CyclopsArenaController? _arena;

    public void Setup (CyclopsArenaController arena)
    {
        _arena = arena;
    }
    public override void EntityInitialize()
    {
    }

    public override void OnDamaged(DamageResult damageResult)
    {
        if (damageResult.TotalDamageTaken <= 0)
        {
            return;
        }

        // Damage has already been checked as positive, so each branch below replaces it. An
        // explosive pot deals a random value between 99 and 103, and fading damage deals a value
        // between 9 and 11.
        if (damageResult.DamageInfo.SpellId == "explosive_pot_explosion")
        {
            damageResult.TotalDamageTaken = RandomHelper.NextFloat(Globals.Random, 99, 103);

            if (_arena == null || _arena.State == 2)
            {
                Entity.EmitSoundOneShot("event:/creature/cyclops/cyclops_hurt_below");
            }
            else
            {
                Entity.EmitSoundOneShot("event:/creature/cyclops/cyclops_hurt_above");
            }
        }
        else if (damageResult.DamageVfx.Type == DamageVfxType.FadingDamage)
        {
            damageResult.TotalDamageTaken = RandomHelper.NextFloat(Globals.Random, 9, 11);
        }
        else if (damageResult.TotalDamageTaken > 0)
        {
            // Every other positive hit deals 1 only while at most 3 health is missing from the
            // first matching cyclops fight, and 0 after that. For example, max 500 and current 498
            // leaves 2 depleted, so the hit deals 1. With no matching fight, depleted stays 0 and
            // the hit also deals 1.
            float healthDepleted = 0;
            foreach (var bossFight in GameState.ActiveBossFights.Values)
            {
                if (bossFight.BossId == "boss:cyclops" || bossFight.BossId == "boss:cyclops_eye")
                {
                    healthDepleted = bossFight.MaxHealth - bossFight.CurrentHealth;
                    break;
                }
            }

            if (healthDepleted > 3)
            {
                damageResult.TotalDamageTaken = 0;
            }
            else
            {
                damageResult.TotalDamageTaken = 1;
            }
        }

        Damaged(damageResult.TotalDamageTaken, damageResult.DamageVfx.Type);
    }

    public void Damaged(float damage, DamageVfxType vfxType)
    {
    }

    public override void BeforeRender()
    {
        float fade = 1;
        foreach (BossFightModel bossFight in GameState.ActiveBossFights.Values)
        {
            if (bossFight.BossId != "boss:cyclops")
            {
                continue;
            }

            // The health ratio tints the eyeball as (1, fade, fade, 1), so green and blue fade as
            // health drops. At half health the eyeball is drawn with (1, 0.5, 0.5). With no
            // cyclops fight it stays untinted.
            fade = bossFight.CurrentHealth / bossFight.MaxHealth;
            break;
        }

        Vector2 dir = Entity.Direction.DirectionToVector2();
        bool isPopped = _arena?.State is 5 or 10 or 11;

        int height = isPopped ? 6 : 4;
        // The eye is shifted 10 units horizontally along the facing and 4 units vertically, or 6
        // units once the arena is in state 5, 10 or 11.
        Vector3 eyeOffset = new Vector3(dir.X * 10, dir.Y * height, 0);

        // Raise the eye based on the depth it is, explodes on
        Vector3 squint = _arena?.Body?.InHoleOffset ?? Vector3.Zero;
        // The body's Z offset is turned into a negative Y shift. For example, an in-hole offset of
        // (0, 0, 8) becomes (0, -8, 0).
        squint.Y = -squint.Z;
        squint.Z = 0;

        Vector3 position = Entity.Position;
        Vector3 totalOffset = position + eyeOffset + squint;

        // The entire head, the socket the eye is inside
        Vector3 nostrils = new Vector3(0, 24, 0);
        Vector3 nostrilPos = position + nostrils + squint;

        // Was getting z-fighting between the slit and the eyeball shadow
        // Adding a tiny height offset for everything on top of the eyeball
        // This makes the eyeball appear squished down, even if it's not
        float eyeHeightMod = 1;

        DrawImmedateSprite(0, nostrilPos + new Vector3(0, -1, 0), eyeHeightMod, Vector4.One);

        // The eyeball, slightly squished on top with extra height offset
        DrawImmedateSprite(1, totalOffset + nostrils, eyeHeightMod + 0.1f, new Vector4(1, fade, fade, 1));

        // The slit
        DrawImmedateSprite(2, nostrilPos + new Vector3(-3, -7, 0), eyeHeightMod + 0.15f, Vector4.One);

        // And the shit on the side bits
        if (!isPopped)
        {
            DrawImmedateSprite(3, nostrilPos + new Vector3(1, -1, 0), eyeHeightMod + 0.15f, Vector4.One, flash: false);
        }
        else
        {
            DrawImmedateSprite(4, nostrilPos + new Vector3(1, -1, 0), eyeHeightMod + 0.15f, Vector4.One, flash: false);
        }
    }

    private void DrawImmedateSprite(int frame, Vector3 position, float depthOffset, Vector4 color, bool flash = true)
    {
        SpriteSheet spriteSheet = Entity.SpriteSheet!;
        // The scale rows are swapped so that local Y feeds negative world Z and local Z feeds
        // world Y. The depth offset is added to both Y and Z of the translation, so layers with a
        // larger offset are drawn on top.
        Matrix matrix = Matrix.CreateScale(spriteSheet.SpriteWidth, spriteSheet.SpriteHeight, spriteSheet.SpriteHeight);

        matrix.M32 = matrix.M33;
        matrix.M23 = -matrix.M22;
        matrix.M22 = 0;
        matrix.M33 = 0;

        matrix.Translation = position.ToXzy() + new Vector3(0, depthOffset, depthOffset);

        DeferredRenderer.AddImmediateSprite(new ImmediateSprite
        {
            Position = Vector3.Zero,
            Color = color,
            FlashColor = flash ? Entity.FlashColor : Vector4.Zero,
            Frame = spriteSheet.GetFrame(frame),
            Texture = spriteSheet.Texture,
            MetalMap = spriteSheet.MetalMap,
            NormalMap = spriteSheet.NormalMap,
            HasMatrix = true,
            Matrix = matrix
        });
    }

    public override (string text, Color? color) GetToolTip(StringBuilder tooltipBuilder)
    {
        // The eye shows no tooltip.
        return (string.Empty, null);
    }
}
