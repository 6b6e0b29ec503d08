/*
 * Shows an animated citizen figure, scaled up and centered, over the big portrait frame. Only
 * PortraitSize.Big is accepted by the constructor, which sets up a one-state animation machine
 * held in idle and a spac display that reads it through a delegate. SetDisplay applies a citizen's
 * appearance as skins on that display and gives the image the placeholder sprite.
 */
namespace Calratec.CandideUI.JobUiNew.UserControls.SubControls.Citizen;

using System;
using DorleZa.Shared;
using DorleZa.Shared.Graphics;
using DorleZa.Shared.SpacSystem;
using Calratec.CandideUI.Components;
using Calratec.CandideUI.Containers;
using Calratec.CandideUI.JobUiNew.Components;
using Calratec.Entities.Animations;
using Calratec.Entities.Controllers.CitizenController;
using Calratec.GameModels.Models.Citizens;
using Calratec.MainMenu.Ui.Components;
using Microsoft.Xna.Framework;

public class PortraitViewSheet : CandidePanel
{
    /// <summary>
    /// Recorded only in the Big branch, so InternalDraw always sees Big on a constructed instance.
    /// </summary>
    private readonly PortraitSize _size;

    public readonly CandideImage CandideImage;
    public readonly CandideSpacDisplay SpacDisplay;
    
    /// <summary>
    /// Any size other than Big throws here, before a child has been added.
    /// </summary>
    public PortraitViewSheet(PortraitSize size)
    {
        switch (size)
        {
            case PortraitSize.Big:
                _size = size;
                CandideImage = new CandideImage { HorizontalAlignment = HorizontalAlignment.Center, VerticalAlignment = VerticalAlignment.Center, Background = Color.White };
                Width = 73;
                Height = 73;
                Padding = new CandideThickness(14,14,14,14);
                // The machine has a single "idle" state and no transitions, so the figure stays in
                // idle.
                var animationStateMachine =
                    new EntitySpacAnimationStateMachine(CitizenControllerBase.Spac, [new State("idle", true) ], []);
                animationStateMachine.SetState("idle");
                
                // The delegate is queried for the spac and the current animation state instead of
                // being given fixed values, so the display follows the machine's state as it
                // changes.
                SpacDisplay = new CandideSpacDisplay(
                    () => ( animationStateMachine.Spac, animationStateMachine.CurrentState ) )
                {
                    Direction = AnimationDirection.Down, Skins = new(), 
                    HorizontalAlignment = HorizontalAlignment.Center, VerticalAlignment = VerticalAlignment.Center,
                    Scale = new Vector2(2f,2f), 
                };
                break;
            default:
                throw new ArgumentOutOfRangeException(nameof(size));
        }
        
        AddChild(SpacDisplay);
    }

    protected override void InternalDraw(UiRenderContext context)
    {
        var bounds = BorderBounds;
        var topRight = bounds.Location.ToVector2();

        switch (_size)
        {
            case PortraitSize.Big:
                // The frame comes before the base draw, so the figure renders over it.
                context.DrawSprite(PortraitView.BigSheet, 0, topRight, Vector2.One);
                base.InternalDraw(context);
                return;
            case PortraitSize.Small:
            case PortraitSize.Medium:
            case PortraitSize.Large:
            case PortraitSize.Huge:
                base.InternalDraw(context);
                return;
            default:
                throw new ArgumentOutOfRangeException();
        }
    }
    
    /// <summary>
    /// The skins are written into the display's own Skins collection, which the constructor created
    /// empty, so the display's next draw uses them.
    /// </summary>
    public void SetDisplay(CitizenDisplayData displayData)
    {
        CitizenControllerBase.SetSkin(SpacDisplay.Skins, displayData.Appearance);

        CandideImage.SpriteSheet = DefaultSprite;
        CandideImage.Scale = new Vector2(2f, 2f);
    }
    
    /// <summary>
    /// This static field is initialized on first use of the type, before any instance calls
    /// SetDisplay.
    /// </summary>
    private static readonly SpriteSheet DefaultSprite = DorleZa.Shared.Content.SpriteSheet("media/sprites/NPCs/new_npcs/default_npc_placeholder");
}
