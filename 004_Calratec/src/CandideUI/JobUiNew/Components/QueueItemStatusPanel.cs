/*
 * Overlay for a work-order queue row: a right-arrow icon marks the current order, and a cancel
 * button appears while this panel or its parent row is hovered. UpdateData binds the panel to a
 * work order. When the id changes, the cancel button is hidden and clicks are blocked until the
 * next Update, which clears the block. Mouse and controller A events on the panel are forwarded to
 * the cancel button, whose click reports the bound work order id.
 */
using System;
using Calratec.CandideUI.Components.Buttons;
using Calratec.CandideUI.Components.Holder;
using Calratec.CandideUI.Containers;
using DorleZa.Shared.Graphics;
using Calratec.CandideUI.Components;

namespace Calratec.CandideUI.JobUiNew.Components;

public class QueueItemStatusPanel : CandidePanel
{
    private readonly CandideUiElement _parent;
    private readonly CandideIconButton _cancelButton;
    private readonly CandideIcon _selectedIcon;
    private bool _initialized;
    private Guid _workOrderId;
    private bool _justChanged;

    public QueueItemStatusPanel(Action<Guid> onClick, CandideUiElement parent)
    {
        _parent = parent;
        _cancelButton = new CandideIconButton("ui:no")
        {
            HorizontalAlignment = HorizontalAlignment.Left, 
            VerticalAlignment = VerticalAlignment.Center
        };
        _selectedIcon = new CandideIcon()
        {
            HorizontalAlignment = HorizontalAlignment.Left,
            VerticalAlignment = VerticalAlignment.Center,
            Icon = "arrow:right",
            Visible = false
        };
        _cancelButton.OnClickAction = () =>
        {
            // A click that arrives between a change of work order and the next Update is dropped.
            // Otherwise it would report the id of the newly bound order.
            if (_justChanged) return;
            onClick(_workOrderId);
        };
        AddChild(_selectedIcon);
        AddChild(_cancelButton);
    }

    public void UpdateData(Guid workOrderId, bool isCurrentWorkOrder)
    {
        // A new id marks the panel as just changed and hides the cancel button until the next
        // Update.
        if (_workOrderId != workOrderId)
        {
            _justChanged = true;
            _cancelButton.Visible = false;
        }
        _workOrderId = workOrderId;
        _selectedIcon.Visible = isCurrentWorkOrder;
    }

    public override void Update(Microsoft.Xna.Framework.GameTime gameTime)
    {
        // Clearing the flag re-enables clicks. Visible set to true here is overwritten later in
        // the same call by the hover check.
        if (_justChanged)
        {
            _justChanged = false;
            _cancelButton.Visible = true;
        }
        
        base.Update(gameTime);
        if (!_initialized)
        {
            _cancelButton.Visible = (IsHovered || _parent.IsHovered);
            _initialized = true;
        }
        _cancelButton.Visible = (IsHovered || _parent.IsHovered);
    }

    /// <summary>
    /// The panel itself takes focus. The overrides below run the panel's own handling first and
    /// then pass each event on to the cancel button.
    /// </summary>
    public override CandideUiElement GetFocusable() => this;

    public override void OnControllerAPressed()
    {
        base.OnControllerAPressed();
        _cancelButton.OnControllerAPressed();
    }

    public override void OnMousePrimaryDown()
    {
        base.OnMousePrimaryDown();
        _cancelButton.OnMousePrimaryDown();
    }

    public override void OnMouseFullClick()
    {
        base.OnMouseFullClick();
        _cancelButton.OnMouseFullClick();
    }

    public override void OnControllerAFullClick()
    {
        base.OnControllerAFullClick();
        _cancelButton.OnControllerAFullClick();
    }
}
