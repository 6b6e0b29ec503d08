using Calratec.CandideUI.Containers;
using Calratec.Entities.PlayerState;
using Calratec.GameModels;
using Calratec.GameModels.Managers;
using DorleZa.Shared.Graphics;
using Shared.Data;

namespace Calratec.CandideUI.Components.Holder;

/// <summary>
/// One entry of the quick-access bar: shows the item assigned to HotBar[SlotIndex] and how many
/// of it the local player carries. Items dropped on it are assigned to the entry (by the dropped
/// content), an entry is dragged to another slot or out to clear it. An empty slot is only part of
/// the HUD until something is dragged, so it takes no clicks.
/// </summary>
public class CandideHotBarSlot : CandideHolderBase
{
    public override CandideHolderType Type => CandideHolderType.HotBarSlot;

    private readonly HotBarSlot?[] _hotBar;

    public readonly int SlotIndex;

    private readonly CandideIcon _icon;

    private readonly CandideTextLabel _label;

    public CandideHotBarSlot(HotBarSlot?[] hotBar, int index)
    {
        _hotBar = hotBar;
        SlotIndex = index;
        AcceptsDrop = true;
        AcceptsPickup = true;

        _icon = new CandideIcon(IconFlag.Background | IconFlag.Border);
        var iconSize = CandideIcon.GetIconSizeForFlags(IconFlag.Background | IconFlag.Border);
        var panel = new CandidePanel
        {
            Width = (int)iconSize.X,
            Height = (int)iconSize.Y,
            Padding = new CandideThickness(2),
        };
        _label = new CandideTextLabel
        {
            TextStyle = CandideTextStyle.ItemStackText,
            HorizontalAlignment = HorizontalAlignment.Right,
            VerticalAlignment = VerticalAlignment.Bottom,
            Padding = new CandideThickness(0, 0, 0, -2),
            ShadowColor = Color.Transparent,
        };
        panel.AddChild(_icon);
        panel.AddChild(_label);
        SetChild(panel);
    }

    private HotBarSlot? Content => SlotIndex < _hotBar.Length ? _hotBar[SlotIndex] : null;

    /// <summary>
    /// Shows the entry again after it was assigned, cleared or swapped.
    /// </summary>
    public void SlotHasChanged()
    {
        var content = Content;
        if (content == null)
        {
            _icon.Icon = null;
            GetTooltipContent = null;
        }
        else
        {
            var itemData = ItemDataBase.GetItemDataOrMissing(content.Id);
            _icon.Icon = itemData.Icon;
            GetTooltipContent = () => Tooltip.CandideTooltipHelper.BuildItemTooltipContent(itemData);
        }
        InventoriesHasChanged();
    }

    /// <summary>
    /// Counts the entry's item in the local player's inventory again.
    /// </summary>
    public void InventoriesHasChanged()
    {
        var content = Content;
        if (content == null ||
            !GameState.ActiveInventories.TryGetValue(
                GameState.LocalPlayer.Character.Character.CharacterInventoryModel.InventoryId, out var inventory))
        {
            _label.Text = string.Empty;
            return;
        }

        ulong count = 0;
        foreach (var item in inventory.Model.InventorySlots)
        {
            if (item != null && item.BaseDataId == content.Id)
                count += (ulong)item.StackCount;
        }
        _label.Text = CandideInventorySlot.GetItemCountText(count);
    }

    public override ICandideDraggableHolderContent? GetPickupContent() =>
        Content == null ? null : new HotBarCandideDraggableHolderContent(this, _hotBar, SlotIndex);

    public override void Update(GameTime gameTime)
    {
        IsHud = Content == null && CandideExtendedInteractionsHandler.DraggedContent == null;
        base.Update(gameTime);
    }
}
