/*
 * Lists the recipes for the given crafting stations, lets the player pick one, shows what it
 * needs, and offers a craft button and a "+1" quick-craft button. Selecting a tile in RecipeGrid
 * raises SelectedRecipeChanged, whose handler stores SelectedRecipe, remembers its id under this
 * control's identifier, rebuilds the requirements, marks the active tile and calls Extra. Extra
 * recomputes whether crafting is possible and enables or disables both buttons. It is rerun when
 * the dragged content changes, when the inventory changes and when a recipe is selected.
 * ItemRecipeButton starts a crafting drag on press and grows its amount while held. OnMount
 * subscribes to the static events and restores the last selection, and OnDismount unsubscribes.
 */
using System.Collections.Generic;
using System.Linq;
using Calratec.CandideUI.Components;
using Calratec.CandideUI.Components.Buttons;
using Calratec.CandideUI.Components.Holder;
using Calratec.CandideUI.Containers;
using Calratec.GameModels.Managers;
using Calratec.GameModels.Models.Items;
using Calratec.Input;
using Calratec.Sound;
using DorleZa.Shared.Graphics;
using DorleZa.Shared.Helpers;
using FontStashSharp.RichText;
using Microsoft.Xna.Framework;
using Shared.Data;
using Shared.Models.Items;
using Shared.Text;
using Calratec.CalratecUI.UserControls;

namespace Calratec.CandideUI.UserControls
{
    public class InventoryCraftingControl : CandidePanel
    {
        /// <summary>
        /// Key into LastSelectedRecipeId, so every control built with the same identifier shares
        /// one remembered selection.
        /// </summary>
        private string _uniqueIdentifier;
        /// <summary>
        /// Station filter passed to GetLocalPlayerRecipesForStation whenever the recipe list is
        /// reloaded.
        /// </summary>
        string[]? _craftingStations;
        public ItemRecipe? SelectedRecipe;


        /// <summary>
        /// Static, so it outlives any single control. The constructor's TryAdd leaves an existing
        /// entry untouched, which lets a recreated control restore its previous selection in
        /// OnMount.
        /// </summary>
        public static Dictionary<string, string?> LastSelectedRecipeId = new Dictionary<string, string?>();

        SimpleInventory? _inventory;

        readonly CandideGrid _requirementsGrid;
        readonly CandideLabelButton _craftBtn;
        readonly CandideLabelButton _quickCraftBtn;
        readonly CandideGrid _craftBtnPanel;
        readonly TranslationCenteredIconLabel _recipeName;

        public SimpleInventory? Inventory
        {
            get => _inventory;
            // There is no equality check, so assigning the same inventory still reassigns the
            // grid's inventory and reloads the recipe list.
            set
            {
                _inventory = value;
                RecipeGrid.Inventory = _inventory;
                InvalidateInventory();
            }
        }

        void InvalidateInventory()
        {
            // The list depends on the stations rather than on the inventory. The inventory reaches
            // RecipeGrid separately through the Inventory setter.
            RecipeGrid.SetRecipes(ItemRecipeManager.GetLocalPlayerRecipesForStation(_craftingStations).ToList());
        }
        
        public readonly HolderGridRecipesScrollView RecipeGrid = new HolderGridRecipesScrollView()
        {
            HorizontalAlignment = HorizontalAlignment.Stretch,
        };
        
        
        public InventoryCraftingControl(string uniqueIdentifier, string[]? craftingStations = null)
        {
            LastSelectedRecipeId.TryAdd(uniqueIdentifier, null);
            _uniqueIdentifier = uniqueIdentifier;
            _craftingStations = craftingStations;
            
            var mainPanel = new CandideVerticalStackPanel()
            {
                DefaultColumnProportion = Proportion.Fill,
                HorizontalAlignment = HorizontalAlignment.Stretch
            };
            
            // If the sender is not a CandideItemRecipe, the event is ignored and no state changes.
            // A crafting drag for a different recipe is reset so its held amount does not carry
            // over to the new selection.
            RecipeGrid.SelectedRecipeChanged += (sender, ItemRecipe) =>
            {
                CandideItemRecipe? recipe = sender as CandideItemRecipe;
                if (recipe == null) return;
                if (CandideExtendedInteractionsHandler.DraggedContent is CraftingCandideDraggableHolderContent draggableHolderContent)
                {
                    if (draggableHolderContent.ItemRecipe.Id != recipe.ItemRecipe?.Id)
                    {
                        CandideExtendedInteractionsHandler.ResetDraggedContent();
                    }
                }
                
                // The sound plays only when switching from one selected recipe to a different one.
                // The first selection is silent.
                if (SelectedRecipe != null && SelectedRecipe != ItemRecipe) SoundPlayer.PlayEventOneShot("event:/interface/navigate");
                
                SelectedRecipe = ItemRecipe;
                LastSelectedRecipeId[_uniqueIdentifier] = ItemRecipe?.Id;
                UpdateRequirementsGrid(ItemRecipe);
                UpdateRecipes(recipe);
                Extra();
            };
            
            RecipeGrid.HoveredRecipeChanged +=  (sender, ItemRecipe) =>
            {
                
            };
            
            mainPanel.AddChild(RecipeGrid);

            mainPanel.AddChild(new CandideHorizontalSeparator()
            {
                HorizontalAlignment = HorizontalAlignment.Stretch,
                Margin = new CandideThickness(0, 6),
                GridRow = 1,
                DecorationType = HorizontalDecorationType.None
            });
            

            _recipeName = new TranslationCenteredIconLabel(IconFlag.EA1, 137, false)
            {
                Visible = false,
                GridRow = 2
            };
            _requirementsGrid = new CandideGrid()
            {
                HorizontalAlignment =  HorizontalAlignment.Center,
                VerticalAlignment = VerticalAlignment.Stretch,
                Margin = new CandideThickness(0,2,0,4),
                GridRow = 3
            };

            // The craft button keeps a reference to this control so it can read Inventory,
            // SelectedRecipe and RecipeGrid on its own.
            _craftBtn = new ItemRecipeButton(this)
            {
                OnClickedSoundEvent = "event:/interface/select",
            };

            _quickCraftBtn = new CandideLabelButton(76)
            {
                ButtonStyle = CandideButtonStyle.Green,
                Text = "+1",
                Padding = new CandideThickness(0,4,0,4),
                OnClickAction = () =>
                {
                    // Crafts exactly one item. Whether this button is enabled is decided in Extra.
                    if (_inventory == null || SelectedRecipe == null) return;
                    ItemRecipeManager.TryCraftItem(_inventory, SelectedRecipe, null, 1);
                },
                HorizontalAlignment = HorizontalAlignment.Right,
                OnClickedSoundEvent = "event:/interface/select",
                GridColumn = 1
            };

            mainPanel.AddChild(_recipeName);


            mainPanel.AddChild(_requirementsGrid);
            

            // GridRow values 1 to 4 on the separator, name, requirements and button panel set
            // their order in mainPanel.
            _craftBtnPanel = new CandideGrid()
            {
                Visible = false,
                GridRow = 4,
                HorizontalAlignment = HorizontalAlignment.Stretch
            };
            _craftBtnPanel.AddChild(_craftBtn);
            _craftBtnPanel.AddChild(_quickCraftBtn);
            mainPanel.AddChild(_craftBtnPanel);

            AddChild(mainPanel);
        }

        /// <summary>
        /// Turns on AcceptsPickup and SpecialActive for the given tile and turns them off for every
        /// other tile, so only one recipe tile is active at a time.
        /// </summary>
        void UpdateRecipes(CandideItemRecipe itemRecipeComponent)
        {
            foreach (var child in RecipeGrid.Grid.ChildrenEnumerable)
            {
                if (child is CandideItemRecipe component)
                {
                    if (component != itemRecipeComponent)
                    {
                        component.AcceptsPickup = false;
                        component.SpecialActive = false;
                    }
                    else
                    {
                        component.AcceptsPickup = true;
                        component.SpecialActive = true;
                    }
                }
            }
        }

        /// <summary>
        /// Rebuilds the requirement list from scratch on each call. A null recipe hides the button
        /// panel and leaves the grid empty.
        /// </summary>
        void UpdateRequirementsGrid(ItemRecipe? recipe)
        {
            _requirementsGrid.ClearChildren();
            if (recipe == null)
            {
                _craftBtnPanel.Visible = false;
                return;
            }
            _craftBtnPanel.Visible = true;
            _recipeName.Visible = true;
            
            
            var item = ItemDataBase.GetItemDataOrMissing(recipe.CraftedItemId);
            
            _recipeName.Text = item.Name.GetTranslation();
            _recipeName.Icon = item.Icon;
            
            // Requirements are placed two per row, for example index 0 goes to row 0 column 0,
            // index 1 to row 0 column 1, and index 5 to row 2 column 1.
            for (var i = 0; i < recipe.ItemsAmounts.Length; i++)
            {
                ItemAmount itemAmount = recipe.ItemsAmounts[i];
                _requirementsGrid.AddChild(new ItemRequirementControl(itemAmount)
                {
                    MainInventory = _inventory,
                    GridColumn = i%2,
                    GridRow = i/2,
                    LabelWidth = 40,
                    Margin = new CandideThickness(1),
                    Label =
                    {
                        Margin = new CandideThickness(0,1,2,0),
                        HorizontalAlignment = HorizontalAlignment.Stretch,
                        TextAlign = TextHorizontalAlignment.Center
                        
                    }
                });
            }
        }


        public override void Update(GameTime gameTime)
        {
            base.Update(gameTime);
        }

        /// <summary>
        /// Does nothing until both a recipe and an inventory are set. The buttons are disabled when
        /// one item cannot be crafted. They are also disabled when the player is dragging a
        /// stackable crafting result for this recipe and one more cannot be crafted. For example,
        /// with a drag Amount of 3, CanCraftManyItem is asked about 4.
        /// </summary>
        public void Extra()
        {
            if (SelectedRecipe != null && Inventory != null)
            {

                UpdateRequirementsGrid(SelectedRecipe);

                if(
                    (
                        CandideExtendedInteractionsHandler.DraggedContent is CraftingCandideDraggableHolderContent draggableHolderContent
                       && draggableHolderContent.ItemRecipe.Id == SelectedRecipe.Id
                        && draggableHolderContent.Item.MaxStackSize > 1
                        && !ItemRecipeManager.CanCraftManyItem(Inventory, draggableHolderContent.ItemRecipe, draggableHolderContent.Amount+1))
                   || !ItemRecipeManager.CanCraftManyItem(Inventory, SelectedRecipe, 1))
                {
                    _craftBtn.Enabled = false;
                    _quickCraftBtn.Enabled = false;
                }
                else
                {
                    _craftBtn.Enabled = true;
                    _quickCraftBtn.Enabled = true;
                }
                
                InvalidateMeasure();
            }
        }

        /// <summary>
        /// The handlers are attached to static events here and removed in OnDismount, so the static
        /// events do not keep calling controls that are no longer mounted.
        /// </summary>
        protected override void OnMount()
        {
            CandideExtendedInteractionsHandler.DraggedContentChanged += CandideExtendedInteractionsHandlerOnDraggedContentChanged;

            QuestsManager.PersonalQuestsChanged += QuestsManagerOnPersonalQuestsChanged;
            base.OnMount();
            // If no entry exists, lastSelectedRecipeId is null and that null is passed on to
            // SetSelectedRecipe.
            LastSelectedRecipeId.TryGetValue(_uniqueIdentifier,out string? lastSelectedRecipeId);
            RecipeGrid.SetSelectedRecipe(lastSelectedRecipeId);
        }

        /// <summary>
        /// Quest changes can alter which recipes the local player has, so the recipe list is
        /// reloaded.
        /// </summary>
        private void QuestsManagerOnPersonalQuestsChanged(GameStatePersonalQuestsChangedArgs args)
        {
            InvalidateInventory();
        }

        /// <summary>
        /// Only crafting drags and a cleared drag cause a refresh, and other content types are
        /// ignored. A clear that happens while the primary key is still pressed is skipped.
        /// </summary>
        void CandideExtendedInteractionsHandlerOnDraggedContentChanged(object? sender, ICandideDraggableHolderContent? e)
        {
            if (e is CraftingCandideDraggableHolderContent)
            {
                Extra();
            }
            else if (e == null)
            {
                if (Keybinds.UiPrimary.Pressed()) return;
                Extra();
            }
        }

        protected override void OnDismount()
        {
            CandideExtendedInteractionsHandler.DraggedContentChanged -= CandideExtendedInteractionsHandlerOnDraggedContentChanged;
            QuestsManager.PersonalQuestsChanged -= QuestsManagerOnPersonalQuestsChanged;
            base.OnDismount();
        }

        /// <summary>
        /// The tiles are invalidated first, so the selected tile's flags are reapplied by recipe
        /// id. The loop stops at the first match.
        /// </summary>
        public void OnInventoryChanged()
        {
            RecipeGrid.InvalidateRecipes();
            if (SelectedRecipe != null)
            {
                foreach (var child in RecipeGrid.Grid.ChildrenEnumerable)
                {
                    if (child is CandideItemRecipe component)
                    {
                        if (component.ItemRecipe?.Id == SelectedRecipe.Id)
                        {
                            component.AcceptsPickup = true;
                            component.SpecialActive = true;
                            break;
                        }
                    }
                }
            }

            Extra();
        }
    }

    /// <summary>
    /// Press-and-hold craft button. _stackingUp stays true from a primary press until the mouse
    /// leaves, a full click completes, or Update finds that more cannot be crafted.
    /// </summary>
    public class ItemRecipeButton : CandideLabelButton
    {
        private readonly InventoryCraftingControl _control;
        bool _stackingUp;

        public ItemRecipeButton(InventoryCraftingControl control) : base(76)
        {
            _control = control;
            StringId = "Ui_Craft";
            Padding = new CandideThickness(0, 4, 0, 4);
            Margin = new CandideThickness(2, 0);
        }

        /// <summary>
        /// The timer is restarted before its extra amount is read, so the drag starts at that
        /// amount. No drag is created if any content is already being dragged.
        /// </summary>
        public override void OnMousePrimaryDown() //single click
        {
            base.OnMousePrimaryDown();
            if (_control.Inventory == null || _control.SelectedRecipe == null || !Enabled) return;

            _stackingUp = true;
            CandideExtendedInteractionsHandler.StackTimer.Restart();

            foreach (var child in _control.RecipeGrid.Grid.ChildrenEnumerable)
            {
                if (child is not CandideItemRecipe holder) continue;
                if (holder.ItemRecipe?.Id == _control.SelectedRecipe.Id)
                {
                    if (CandideExtendedInteractionsHandler.DraggedContent != null) return;

                    CandideExtendedInteractionsHandler.SetDraggedContent(new CraftingCandideDraggableHolderContent(holder, _control.SelectedRecipe, CandideExtendedInteractionsHandler.StackTimer.GetExtraAmount()));
                    return;
                }
            }
        }

        /// <summary>
        /// Leaving the button ends the hold and restarts the shared timer.
        /// </summary>
        public override void OnMouseLeave()
        {
            base.OnMouseLeave();
            if (_control.Inventory == null || _control.SelectedRecipe == null) return;

            _stackingUp = false;
            CandideExtendedInteractionsHandler.StackTimer.Restart();
        }

        /// <summary>
        /// Completing the click ends the hold and restarts the shared timer.
        /// </summary>
        public override void OnMouseFullClick()
        {
            base.OnMouseFullClick();
            if (_control.Inventory == null || _control.SelectedRecipe == null) return;

            _stackingUp = false;
            CandideExtendedInteractionsHandler.StackTimer.Restart();
        }

        public override void Update(GameTime gameTime)
        {
            base.Update(gameTime);
            // ForcePress is cleared every frame and set again below only while the button is
            // hovered, held and dragging crafting content. This keeps it drawn as pressed during
            // the hold.
            ForcePress = false; //this is after any event

            if (_control.Inventory == null || _control.SelectedRecipe == null) return;

            if (IsHovered && _stackingUp)
            {
                if (CandideExtendedInteractionsHandler.DraggedContent is CraftingCandideDraggableHolderContent drag)
                {
                    ForcePress = true;

                    if (drag.ItemRecipe.Id == _control.SelectedRecipe.Id && drag.Item.MaxStackSize > 1) //we're holding an item and hovering over the same
                    {
                        // The timer's extra amount is added only if the whole new total can be
                        // crafted. For example, with Amount 5 and an extra of 2, CanCraftManyItem
                        // is checked for 7. Otherwise stacking stops until the next press.
                        var shouldStack = CandideExtendedInteractionsHandler.StackTimer.GetExtraAmount();
                        if (ItemRecipeManager.CanCraftManyItem(_control.Inventory, drag.ItemRecipe, drag.Amount + shouldStack))
                        {
                            drag.Amount += shouldStack;
                            return;
                        }

                        _stackingUp = false;
                    }
                }
            }
        }
    }
}
