/*
 * Represents one favour as a clickable icon slot with a tick overlay. The slot's tooltip is built
 * from the favour data whenever it is requested, and a click passes this holder to the callback
 * the owner supplied. UpdateState shows the tick when the local player's favours contain this
 * favour's Id, and greys the holder out when FavourManager reports the favour as unavailable.
 * Focus requests are forwarded to the inner slot.
 */
using System;
using Calratec.CandideUI.Components;
using Calratec.CandideUI.Components.Buttons;
using Calratec.CandideUI.Components.Holder;
using Calratec.CandideUI.Containers;
using Calratec.CandideUI.Tooltip;
using Calratec.GameModels;
using Calratec.GameModels.Managers;
using DorleZa.Shared.Graphics;
using Microsoft.Xna.Framework;
using Shared.Data;

namespace Calratec.CandideUI.SkillsAndFavourUi;

public class NewFavourHolder : CandidePanel
{
    public NewFavourHolder(FavourData favour, Action<object> favourHolderOnClicked)
    {
        Favour = favour;

        _holder = new CandideHolderBase
        {
            GetTooltipContent = () => CandideTooltipHelper.BuildFavourTooltipContent(Favour),
            Padding = new CandideThickness(2, 2, 3, 3),
        };
        // The callback receives the NewFavourHolder, not the inner slot, so the owner can read
        // Favour from the object it gets.
        _holder.Clicked += (_, _) => favourHolderOnClicked(this);

        // The favour icon is drawn at 75% scale and centred inside the slot's padding.
        var favourIcon = new CandideIcon(IconFlag.HudC)
        {
            Icon = Favour.Icon,
            HorizontalAlignment = HorizontalAlignment.Center,
            VerticalAlignment = VerticalAlignment.Center,
            Scale = new Vector2(0.75f),
        };

        // The tick starts hidden and is centred over the slot; UpdateState decides whether to show
        // it.
        _checkIcon = new CandideIcon(IconFlag.HudA)
        {
            Icon = "ui:yes",
            IsHud = true,
            HorizontalAlignment = HorizontalAlignment.Center,
            VerticalAlignment = VerticalAlignment.Center,
            Visible = false,
        };


        _holder.SetChild(favourIcon);
        AddChild(_holder);
        AddChild(_checkIcon);
        // Calling UpdateState here makes a new holder show the correct tick and enabled state
        // right away.
        UpdateState();
    }

    public void UpdateState()
    {
        // Learned state is read from GameState.LocalPlayer, not from any model passed in, so it
        // always reflects the local player.
        if (GameState.LocalPlayer.Character.Character.Skills.Favours.ContainsKey(Favour.Id))
        {
            _checkIcon.Visible = true;
        }
        else
        {
            _checkIcon.Visible = false;
        }

        // An unavailable favour disables the whole panel and draws it at half opacity; an
        // available one is fully opaque and enabled.
        if (FavourManager.IsFavourAvailable(Favour))
        {
            Enabled = true;
            Opacity = 1;
        }
        else
        {
            Enabled = false;
            Opacity = 0.5f;
        }
    }

    /// <summary>
    /// Focus goes to the inner slot because that slot carries the click handler and the tooltip.
    /// </summary>
    public override CandideUiElement GetFocusable()
    {
        return _holder;
    }

    public readonly FavourData Favour;
    private readonly CandideIcon _checkIcon;
    private readonly CandideHolderBase _holder;
}
