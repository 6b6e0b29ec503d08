/*
 * Runs a chest that opens its stored inventory when interacted with. EntityInitialize reads the
 * inventory id and chest type, and builds a four-state animation machine only for PlaceableChest.
 * Each Update works out whether the chest should look open, from the secondary inventory window or
 * from State 2. It plays a close sound when that turns false, and the machine's transitions read
 * the same flag. The tooltip shows a name chosen by precedence, plus health when the entity has a
 * health component.
 */
using Calratec.CalratecUI;
using Calratec.Database;
using Calratec.Entities.Animations;
using Calratec.Sound;
using Shared.Entity;
using Shared.Entity.Components;
using Calratec.CandideUI;
using DorleZa.Shared.Attributes;
using Shared.Text;
using System.Text;

namespace Calratec.Entities.Controllers.Other;

[ControllerParameter(typeof(PlaceableChestController.ChestType), "chest_type", PlaceableChestController.ChestType.None)]
public class PlaceableChestController : InteractableFurnitureController
{
    /// <summary>
    /// None is the default and makes EntityInitialize throw. StorageBox differs from PlaceableChest
    /// here only in storage columns and in having no animation machine.
    /// </summary>
    enum ChestType
    {
        None,
        
        StorageBox,
        PlaceableChest
    }
    
    
    private Guid _inventoryId;
    private EntitySpacAnimationStateMachine? _animationStateMachine;
    
    private ChestType _chestType;
    
    /// <summary>
    /// Recomputed in every Update; the transition lambdas read it to choose between opening and
    /// closing.
    /// </summary>
    private bool _shouldBeOpen;
    
    public override void EntityInitialize()
    {
        base.EntityInitialize();

        _inventoryId = Parameters.GetGuid("inventory_id");
        _chestType = Parameters.GetEnum("chest_type", ChestType.None);
        
        if (_chestType == ChestType.PlaceableChest)
        {
            var chestSpac = SpacDataBase.GetSpacOrCrash("chest_bulky_animations");
            _animationStateMachine = new EntitySpacAnimationStateMachine(
                chestSpac,
                [
                    new DorleZa.Shared.SpacSystem.State("closed", true),
                    new DorleZa.Shared.SpacSystem.State("opening"),
                    new DorleZa.Shared.SpacSystem.State("open", true),
                    new DorleZa.Shared.SpacSystem.State("closing"),
                ],
                [
                    new DorleZa.Shared.SpacSystem.Transition("closed", "opening",
                        () => _shouldBeOpen),
                    new DorleZa.Shared.SpacSystem.Transition("opening", "open",
                        () => true),
                    new DorleZa.Shared.SpacSystem.Transition("open", "closing",
                        () => !_shouldBeOpen),
                    new DorleZa.Shared.SpacSystem.Transition("closing", "closed",
                        () => true),
                ]);

            // Uses the same State == 2 test that Update uses for _shouldBeOpen, so the starting
            // pose matches the first flag value.
            _animationStateMachine.SetState(State != 2 ? "closed" : "open", false);
            
            Entity.UsesSpac = true;
            _animationStateMachine.Args = Graphics.VFX.SpacRenderingArgs.Default;
            _animationStateMachine.Args.SetDefaultEntityOffset(Entity);
        }
        else if (_chestType == ChestType.None)
        {
            // Reached only when chest_type is left at None; StorageBox passes through without an
            // animation machine.
            throw new Exception("This chest uses the placeable chest controller but does not have its Chest Type set");
        }
    }

    public override void OnInteract(EntityWrapper otherEntity)
    {
        // An unset inventory id (default Guid) makes interacting do nothing.
        if (_inventoryId == default)
            return;
        
        // If the secondary window already shows this inventory, returns before reopening it and
        // replaying the open sound.
        if (PlayerUi.SecondaryInventoryWindow?.IsOpen == true &&
            PlayerUi.SecondaryInventoryWindow!.InventoryId == _inventoryId)
        {
            return;
        }

        // StorageBox gets 3 columns. PlaceableChest, the only other value that gets past
        // EntityInitialize, gets 5.
        var columns = _chestType switch
        {
            ChestType.StorageBox => 3,
            _ => 5,
        };

        PlayerUi.ShowItemStorage(_inventoryId, Entity, 40, columns, false, true, this.PlacedByPlayer);
        SoundPlayer.Play3DEventOneShot("event:/items/chests/chest_open", Entity.Position);
    }

    public override void Update(GameTime gt)
    {
        base.Update(gt);

        var oldShouldBeOpen = _shouldBeOpen;
        // && binds tighter than ||, so the chest counts as open when the secondary window is open
        // on this inventory, or when State is 2 whatever the UI shows.
        _shouldBeOpen =
            PlayerUi.SecondaryInventoryWindow?.IsOpen == true &&
            PlayerUi.SecondaryInventoryWindow!.InventoryId == _inventoryId ||
            State == 2;

        // The close sound plays only on the true-to-false edge; the open sound is played from
        // OnInteract instead.
        if (oldShouldBeOpen == true && _shouldBeOpen == false)
        {
            Entity.EmitSoundOneShot("event:/items/chests/chest_close");
        }
        
        
        if (_chestType == ChestType.PlaceableChest)
        {
            // The machine exists only for PlaceableChest, which this type check guards.
            _animationStateMachine!.Update(Entity, Entity.Fdt);
        }
    }
    
    public override void BeforeRender()
    {
        if (_chestType == ChestType.PlaceableChest)
        {
            _animationStateMachine!.Draw(Entity);
        }
    }

    public override (string? text, Color? color) GetToolTip(StringBuilder tooltipBuilder)
    {
        tooltipBuilder.Clear();
        
        // Name precedence: a non-empty name parameter as written, then inventory_name looked up as
        // a string key, then the abandoned-chest key.
        var customName = Parameters.GetStringNullIfEmpty("name");
        if (customName != null)
        {
            tooltipBuilder.AppendLine(customName);
        }
        else
        {
            var inventoryName = Parameters.GetStringNullIfEmpty("inventory_name");
            if (inventoryName != null)
            {
                tooltipBuilder.AppendLine(StringDefinitions.GetString(inventoryName));
            }
            else
            {
                tooltipBuilder.AppendLine(StringDefinitions.GetString("Object_AbandonedChest"));
            }
        }
        
        // Health is capped at MaxHealth and rounded up, e.g. Health 12.3 of 20 shows "13/20".
        if(Entity.Mask.HasFlags(Component.Health))
            tooltipBuilder.AppendLine($"{Math.Ceiling(MathHelper.Min(Entity.Health, Entity.MaxHealth))}/{Entity.MaxHealth}");
        
        // Returns no color, leaving the colour choice to the caller.
        return (tooltipBuilder.ToString(), default);
    }
}
