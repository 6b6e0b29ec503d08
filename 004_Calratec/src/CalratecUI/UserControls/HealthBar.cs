/*
 * Draws a vertical health bar from the game's global health bar state each time it is drawn. It
 * layers three bars over a background, so bands for recent damage and incoming heals stay visible
 * behind current health. Hovering shows current and maximum health rounded up. Its size is the
 * background sprite's size times the UI scale.
 */
using System;
using Calratec.CalratecUI.Containers;
using Calratec.Graphics.Fonts;
using DorleZa.Shared;
using DorleZa.Shared.Graphics;
using DorleZa.Shared.Helpers;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Shared;
using Shared.Models.Stats;
using Calratec.CandideUI;

namespace Calratec.CalratecUI.UserControls;

public class HealthBar : CandideUiElement
{
    private readonly SpriteSheet _backgroundSprite = Content.SpriteSheet("media/interface/hpbar_background3");
    private readonly SpriteSheet _healthSprite = Content.SpriteSheet("media/interface/hpbar_hpbar3");
    private readonly SpriteSheet _healthShadowSprite = Content.SpriteSheet("media/interface/hpbar_hpbar4");
    private readonly SpriteSheet _futureHealsSprite = Content.SpriteSheet("media/interface/hpbar_hpbar5");

    public HealthBar()
    {
        
    }

    /// <summary>
    /// lengthShown is the number of sprite rows cut from the top. The source rectangle starts at
    /// that row, and the sprite is drawn that many scaled rows lower, so the bar's bottom stays put
    /// and it shrinks from the top. With barLength 48, a factor of 0.25 cuts 12 rows, and the int
    /// cast truncates.
    /// </summary>
    private void DrawBar(UiRenderContext context, SpriteSheet spriteSheet, Vector2 position, Vector2 offset, float maxValue, float currentValue, float barLength)
    {
        int lengthShown = (int)(barLength * CandideMathHelper.From1To0Between(currentValue, 0, maxValue));
        Vector2 location = position + offset + new Vector2(0, lengthShown) * CandideUiSystem.Scale;
        context.DrawSprite(spriteSheet,
            new Rectangle(0, lengthShown, spriteSheet.SpriteWidth, spriteSheet.SpriteHeight), 
            location, 
            Vector2.One, 
            0);
    }
    
    /// <summary>
    /// Left empty because the bar reads its values while drawing.
    /// </summary>
    public override void Update(GameTime gameTime)
    {
        
    }

    protected override void InternalDraw(UiRenderContext context)
    {
        Vector2 position = ActualBounds.Location.ToVector2();

        const int barLength = 48;

        var healthbar = Globals.Game.Healthbar;
        
        context.DrawSprite(_backgroundSprite, null, position);

        Vector2 offset = new Vector2(3f, 5f) * CandideUiSystem.Scale;
        
        // Bars are drawn longest to shortest: current plus heals plus recent damage, then current
        // plus heals, then current. Each one covers the lower part of the bar before it.
        DrawBar(context, _healthShadowSprite, position, offset, healthbar.CurrentMaxHealth, healthbar.CurrentHealth + healthbar.IncomingHeals + healthbar.RecentDamage, barLength);
        DrawBar(context, _futureHealsSprite, position, offset, healthbar.CurrentMaxHealth, healthbar.CurrentHealth + healthbar.IncomingHeals, barLength);
        DrawBar(context, _healthSprite, position, offset, healthbar.CurrentMaxHealth, healthbar.CurrentHealth, barLength);
        
        if (IsHovered)
        {
            FontManager.OculiTabularOutline.RenderFont.DrawText(
                batch: context.SpriteBatch,
                text: $"{MathF.Ceiling(healthbar.CurrentHealth)} / {MathF.Ceiling(healthbar.CurrentMaxHealth)}",
                position: CalculateScreenPosition() + new Vector2(-16f, -16f) * CandideUiSystem.Scale,
                color: Color.White);
        }
    }

    protected override Vector2 InternalMeasure(Vector2 availableSize)
    {
        return new Vector2(_backgroundSprite.SpriteWidth, _backgroundSprite.SpriteHeight) * CandideUiSystem.Scale;
    }
}
