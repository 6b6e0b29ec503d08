/*
 * Builds the player's inventory window. It has a title-bar panel holding the inventory grid
 * control, a sort button and a drag strip. Beside it sit a crafting window and, when
 * Globals.Debug, cheats and extensions are all on, a Romany items window. The constructor wires
 * the inventory control's events: an error closes the window, a fetched inventory goes to the
 * crafting window, and the crafting button toggles that window and stores its visibility in user
 * settings. OnWindowShown reopens the side windows from those settings and subscribes to inventory
 * changes; OnWindowClosed closes them and unsubscribes. Update moves the side windows to follow
 * this one.
 */
using System.Linq;
using Calratec.CandideUI.Components;
using Calratec.CandideUI.Components.Buttons;
using Calratec.CandideUI.Containers;
using Calratec.CandideUI.Tooltip;
using Calratec.CandideUI.Tutorial;
using Calratec.CandideUI.UserControls;
using Calratec.GameModels;
using Calratec.GameModels.Controllers;
using Calratec.GameModels.Managers;
using ObteRa.Models;
using DorleZa.Shared;
using DorleZa.Shared.Graphics;
using DorleZa.Shared.Helpers;
using FontStashSharp.RichText;
using Microsoft.Xna.Framework;
using Shared.Data;
using Shared.Text;
using Proportion = Calratec.CandideUI.Proportion;
using Calratec.CandideUI;
using Calratec.CandideUI.Windows;

namespace Calratec.CalratecUI.Windows;

public class PlayerInventoryWindow : CandideWindow
{
	/// <summary>
	/// When false, the crafting window is still created but is never opened on show or moved in
	/// Update, no Romany window or toggle is built, and the inventory control gets false for its
	/// first argument.
	/// </summary>
	private readonly bool _showExtensions;
	private readonly InventoryCraftingWindow _craftingWindow;
	/// <summary>
	/// Null unless Globals.Debug, cheats and extensions are all enabled, so every use goes through
	/// a null check.
	/// </summary>
	private readonly RomanyItemsWindow? _romanyItemsWindow;
	private readonly PlayerInventoryUserControl _playerInventoryControl;
	
	private static readonly SpriteSheet TitleBarSheet = Content.SpriteSheet("media/interface/new_ui_parts/inventory_title_bar"); 

	/// <summary>
	/// Recomputed on every read, so the constructor, the tutorial check and OnWindowShown each see
	/// the recipe list as it is at that moment.
	/// </summary>
	private static bool AnyRecipes => ItemRecipeManager.GetLocalPlayerRecipesForStation().Any();
	
	public PlayerInventoryWindow(bool draggable = true, bool showExtensions = true)
	{
		Padding = new CandideThickness(0);
		_showExtensions = showExtensions;
		_craftingWindow = new InventoryCraftingWindow(this);

		if (Globals.Debug && GameState.Config.CheatsEnabled && _showExtensions)
			_romanyItemsWindow = new RomanyItemsWindow(this);

		if (!draggable)
			DragDirection = DragDirection.None;
		
		// When draggable is false, the strip is disabled as well as DragDirection being None, so
		// neither route moves the window.
		var dragAnchor = new CandideWindowAnchorDrag(this, new Rectangle(0, 5, 165, 12))
		{
			Width = 170, 
			Left_Pixels = 22, 
			Height = 21, 
			Enabled = draggable
		 };
		var backgroundImage = new CandideImage
		{
			SpriteSheet = TitleBarSheet,
		};
		var panel = new CandidePanel
		{
			HorizontalAlignment = HorizontalAlignment.Stretch,
			VerticalAlignment = VerticalAlignment.Stretch,
		};

		var sortButton = new CandideIconButton("ui:sort")
		{
			HorizontalAlignment = HorizontalAlignment.Left,
			VerticalAlignment = VerticalAlignment.Top,
			Visible = true,
			OnClickedSoundEvent = "event:/interface/player inventory/ui_inventory_sort",
			OnClickAction = () => { SimpleInventoryManager.SortInventory(GameState.LocalPlayer.Inventory.InventoryId); },
			GetTooltipContent = () =>
			{
				return [new CandideTextLabel { StringId = (StringId)"Ui_SortInventory" }];
			},
			GetPreferredTooltipGrowthDirection = () => CandideTooltipGrowthDirection.Left,
		};

		// The first argument is true only when extensions are on and the local player has at least
		// one recipe for the station. The equipment control comes from the equipment window when
		// one exists, otherwise null. The top margin of 17 leaves room for the title bar drawn
		// over it.
		_playerInventoryControl = new PlayerInventoryUserControl(_showExtensions && AnyRecipes, true, 
			PlayerUi.EquipmentWindow?.EquipmentControl)
		{
			Padding = new CandideThickness(6),
			Margin = new CandideThickness(0, 17, 0, 1)
		};

		panel.AddChild(_playerInventoryControl, false);
		panel.AddChild(backgroundImage, false);
		panel.AddChild(new TranslationCenteredTextLayout(new Point(182, 20))
        {
			Left_Pixels = 5,
			Top_Pixels = 1,
	        Text = StringDefinitions.GetString("Ui_INVENTORY"),
	        TextAlign = TextHorizontalAlignment.Center,
	        TextStyle = CandideTextStyle.MainOutline,
	        TransformScale = new Vector2(0.8f),
	        TransformOrigin = new Vector2(0.5f)
        }, false);

		panel.AddChild(dragAnchor, false);
		panel.AddChild(sortButton, false);

		// The toggle is only built when the Romany window exists, extensions are on and controller
		// input is off.
		if (_romanyItemsWindow != null && _showExtensions && !CandideUiSystem.ControllerEnabled)
		{
			var toggleRomanyItemsWindowBtn = new CandideIconButton("bag_rmi", IconFlag.Black)
			{
				HorizontalAlignment = HorizontalAlignment.Right,
				VerticalAlignment = VerticalAlignment.Top,
				Margin = new CandideThickness(0, 0),
				OnClickAction = () =>
				{
					// Visibility is saved as bool.ToString text ("True"/"False"), which
					// OnWindowShown reads back with bool.TryParse.
					if (_romanyItemsWindow.Visible)
					{
						_romanyItemsWindow.Close();
						SetUserSettingsParameter("ShowRomanyItemsWindow", false.ToString());
					}
					else if (Desktop != null)
					{
						_romanyItemsWindow.Show(Desktop);
						SetUserSettingsParameter("ShowRomanyItemsWindow", true.ToString());
					}
				},
				GetTooltipContent = () =>
				{
					return [new CandideTextLabel { StringId = (StringId)"Ui_ToggleRomanyItemsWindowTooltip" }];
				},
				GetPreferredTooltipGrowthDirection = () => CandideTooltipGrowthDirection.Left,
			};
			panel.AddChild(toggleRomanyItemsWindowBtn, false);
		}

		_playerInventoryControl.OnInventoryError += (_, _) =>
		{
			Close();
		};
		
		// If the fetched id is not among the active inventories, the crafting window keeps
		// whatever inventory it had.
		_playerInventoryControl.OnPlayerInventoryFetched += (_, inventoryId) =>
		{
			if (GameState.TryGetActiveInventory(inventoryId, out var inventory))
				_craftingWindow.Inventory = inventory;
		};

		_playerInventoryControl.OnCraftingBtnClicked += (_, _) =>
		{
			if (_craftingWindow.Visible)
			{
				_craftingWindow.Close();
				SetUserSettingsParameter("ShowCraftingWindow", false.ToString());
			}
			else if (Desktop != null)
			{
				_craftingWindow.Show(Desktop);
				SetUserSettingsParameter("ShowCraftingWindow", true.ToString());
			}
		};

		SetChild(panel);
	}
	
	/// <summary>
	/// Removes the handler added in OnWindowShown, so each show/close pair leaves exactly one
	/// subscription and a closed window gets no change events.
	/// </summary>
	protected override void OnWindowClosed()
	{
		_craftingWindow.Close();
		_romanyItemsWindow?.Close();
		
		SimpleInventoryController.InventoriesChanged -= OnInventoryChanged;
	
		base.OnWindowClosed();
	}

	private void CheckShowCraftingTutorial()
	{
		// With no recipes, no crafting tutorial is queued; otherwise it attaches to the crafting
		// window.
		if (!AnyRecipes)
			return;
		
		NewTutorialManager.AddTutorial(new TutorialDisplayData()
		{
			Tutorial = Tutorials.PlayerCrafting,
			AttachTarget = _craftingWindow,
		});
	}

	protected override void OnWindowShown()
	{
		CheckShowCraftingTutorial();
		
		if (Desktop != null && _showExtensions)
		{
			// Shows crafting when recipes exist and the setting is missing, unparsable or true;
			// only a saved "False" hides it. Example: absent → shown, "True" → shown, "False" →
			// hidden.
			if (AnyRecipes && (!GetUserSettingsParameter("ShowCraftingWindow", out var showCraftingWindow) ||
			                   !bool.TryParse(showCraftingWindow, out var showCrafting) || showCrafting))
			{
				_craftingWindow.ShowAndSkipFirstVisibleFrame(Desktop);
			}
			
			// Same rule for the Romany window, plus controller input must be off. The window may
			// be null, so the call is null-conditional.
			if ((!GetUserSettingsParameter("ShowRomanyItemsWindow", out var showRomanyItems) ||
			     !bool.TryParse(showRomanyItems, out var showRomany) || showRomany) && !CandideUiSystem.ControllerEnabled)
			{
				_romanyItemsWindow?.ShowAndSkipFirstVisibleFrame(Desktop);
			}
		}

		SimpleInventoryController.InventoriesChanged += OnInventoryChanged;
		_playerInventoryControl.InventoryControl.Grid.ControllerTryNavigateInto();
	}

	private void OnInventoryChanged(GameStateActiveInventoriesArgs args)
	{
		// Only changes to the inventory this control shows are handled. A null inventory under
		// that id is treated as an error and closes the window instead of refreshing crafting.
		if (_playerInventoryControl.Inventory != null && args.InventoryId == _playerInventoryControl.Inventory.Model.Id)
		{
			if (args.Inventory == null)
			{
				WarningHelper.Warning("Unexpected null Inventory");
				Close();
				return;
			}

			_craftingWindow.OnInventoryChanged();
		}
	}

	/// <summary>
	/// Public hook so callers outside this window can make the inventory control rebuild its slots.
	/// </summary>
	public void OnInventorySlotsChanged()
	{
		_playerInventoryControl.InvalidateSlots();
	}
	
	public override void Update(GameTime gameTime)
	{
		base.Update(gameTime);
		
		if (_showExtensions)
		{
			// Crafting goes flush below this window's border and the Romany window flush to its
			// right with tops aligned. Example: at (100, 50) with border 200×300, crafting is
			// placed at (100, 350) and Romany at (300, 50).
			var pos = CalculateScreenPosition();
			var left = pos.X;
			var top = pos.Y;
			var height = BorderBounds.Height;
			
			// we set left and top directly to prevent choppy rendering
			_craftingWindow.Top = (int) (top + height);
			_craftingWindow.Left = (int) left;
			
			if (_romanyItemsWindow != null)
			{
				_romanyItemsWindow.Top = (int) (top);
				_romanyItemsWindow.Left = (int) (left + BorderBounds.Width);
			}
		}
	}
}
