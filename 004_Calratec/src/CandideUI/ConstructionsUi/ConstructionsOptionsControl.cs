/*
 * Shows construction recipes for the current category tab as a paged grid of icon buttons with a
 * page spinner. UpdateOptions filters GameState.ConstructionRecipes into _allConstructions and
 * sets the page count. It then calls UpdateLayout, which builds one page of 20 slots. Tab changes,
 * page changes, SetState and controller tab navigation all lead into those two methods. Picking a
 * recipe raises ConstructionWasSelected with its model, and picking a category raises it with
 * null. Each Update clears HoveredConstruction before the buttons update, so afterwards it holds
 * the id of the hovered button or null.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Calratec.CandideUI.Components;
using Calratec.CandideUI.Components.Buttons;
using Calratec.CandideUI.Components.Holder;
using Calratec.CandideUI.Containers;
using Calratec.CalratecUI.Containers;
using Calratec.CandideUI.Helpers;
using Calratec.CalratecUI.Input;
using Calratec.GameModels;
using Calratec.PlayerMode.Construction;
using DorleZa.Shared.Graphics;
using DorleZa.Shared.Helpers;
using FontStashSharp.RichText;
using Microsoft.Xna.Framework;
using Shared.Data;
using Shared.Models.Buildings;
using Shared.Models.Construction;
using Shared.Text;

namespace Calratec.CandideUI.ConstructionsUi;

public class ConstructionsOptionsControl : CandidePanel
{
    /// <summary>
    /// Set through SetState. The Buildings filter and every CandideConstructionButton's lock read
    /// it.
    /// </summary>
    public bool HasTown;
    private readonly CandideGrid _constructionsGrid;
    private readonly CalratecHorizontalStackPanel _categoriesPanel;
    private ConstructionUiCategory _tab;
    private readonly TranslationCenteredTextLayout _title;
    /// <summary>
    /// Columns and MaxDisplayAmount make each page two rows of ten slots.
    /// </summary>
    private const int Columns = 10;
    private const int MaxDisplayAmount = 20;
    /// <summary>
    /// Pages are 1-based, matching the spinner's minimum of 1.
    /// </summary>
    private int _currentPage = 1;
    private readonly CalratecIntSpinner _pageSpinner;

    /// <summary>
    /// Counted from the enum's names. ControllerIncrementTab wraps on this count and casts the
    /// index back, so it relies on the enum values running from 0 to TabsAmount - 1.
    /// </summary>
    private static readonly int TabsAmount = Enum.GetNames(typeof(ConstructionUiCategory)).Length;

    /// <summary>
    /// Clear on update.
    /// </summary>
    public string HoveredConstruction = null;

    public event EventHandler<ConstructionModel> ConstructionWasSelected;
    
    public event EventHandler<int> TabChanged;

    /// <summary>
    /// Equal values are ignored, so the spinner reporting the same page does not rebuild the grid.
    /// </summary>
    public int CurrentPage
    {
        get => _currentPage;
        set
        {
            if (_currentPage == value)
            {
                return;
            }

            _currentPage = value;
            OnCurrentPageChanged();
        }
    }

    private void OnCurrentPageChanged()
    {
        UpdateLayout();
    }

    public ConstructionUiCategory Tab
    {
        get => _tab;
        set
        {
            if (value == _tab)
            {
                return;
            }

            _tab = value;
            // The field is set directly instead of through CurrentPage, because UpdateOptions
            // already calls UpdateLayout and going through the property would lay out a second
            // time. The spinner is updated afterwards, and its echo back into CurrentPage is a
            // no-op because the value already matches.
            _currentPage = 1;
            UpdateOptions();
            _pageSpinner.Value = _currentPage;
            TabChanged?.Invoke(this, (int) _tab);
        }
    }

    public ConstructionsOptionsControl()
    {
        _constructionsGrid = new CandideGrid
        {
            Margin = new CandideThickness(5, 0, 0, 0)
        };

        _categoriesPanel = new CalratecHorizontalStackPanel();

        // The title changes only in the category buttons' click handler, not when the tab is
        // changed from code or by the controller.
        _title = new TranslationCenteredTextLayout(new Point(129, 27))
        {
            Text = StringDefinitions.GetString("Constructions_Category_Buildings"),
            Left = 255 * CandideUiSystem.Scale,
            TextAlign = TextHorizontalAlignment.Center
        };
        AddChild(_title);

        CandidePanel CreateCategoryButton(string iconId, string name, ConstructionUiCategory tab)
        {
            var button = new CandidePanel
            {
                Width = 46,
                Height = 27,
                Margin = new CandideThickness(0, 0, 5, 0), 
            };
            button.AddChild(new CandideIcon(IconFlag.Large)
            {
                Scale = new Vector2(0.75f), Icon = iconId,
                HorizontalAlignment = HorizontalAlignment.Center,
                VerticalAlignment = VerticalAlignment.Center,
            });
            button.MouseEntered += (_, _) => { button.Background = new Color(Color.White, 0.1f); };
            button.MouseLeft += (_, _) => { button.Background = null; };
            // The tab is switched first so the list is rebuilt. The null selection then tells
            // listeners no recipe is chosen, and the title is set last.
            button.Clicked += (_, _) =>
            {
                Tab = tab;
                ConstructionWasSelected?.Invoke(this, null);
                _title.Text = name;
            };
            return button;
        }

        _categoriesPanel.AddChild(
            CreateCategoryButton("player_house", StringDefinitions.GetString("Constructions_Category_Buildings"),
                ConstructionUiCategory.Buildings));
        _categoriesPanel.AddChild(
            CreateCategoryButton("wooden_cart", StringDefinitions.GetString("Constructions_Category_Infrastructure"),
                ConstructionUiCategory.Infrastructure));
        _categoriesPanel.AddChild(
            CreateCategoryButton("wall_stone", StringDefinitions.GetString("Constructions_Category_Defense"),
                ConstructionUiCategory.Defense));
        _categoriesPanel.AddChild(
            CreateCategoryButton("small_bush", StringDefinitions.GetString("Constructions_Category_Decorations"),
                ConstructionUiCategory.Decorations));
        _categoriesPanel.AddChild(
            CreateCategoryButton("remove_shovel", StringDefinitions.GetString("Constructions_Category_Demolition"),
                ConstructionUiCategory.Demolition));

        var leftPanel = new CandideVerticalStackPanel();
        leftPanel.AddChild(_categoriesPanel);

        var rightPanel = new CandideVerticalStackPanel()
        {
            Margin = new CandideThickness(0, 5, 0, 0), VerticalAlignment = VerticalAlignment.Center
        };

        // Max is only a starting value; UpdateOptions replaces it with the real page count.
        _pageSpinner = new CalratecIntSpinner
        {
            Min = 1,
            Max = 9,
            Value = 1,
            HorizontalAlignment = HorizontalAlignment.Center,
        };
        _pageSpinner.ValueChanged += SpinnerOnValueChanged;
        rightPanel.AddChild(_constructionsGrid);
        rightPanel.AddChild(_pageSpinner);

        leftPanel.AddChild(rightPanel);
        AddChild(leftPanel);

        // Fills the grid once at construction so the first page is visible before any SetState
        // call.
        UpdateOptions();
        return;

        void SpinnerOnValueChanged(object sender, int i)
        {
            CurrentPage = i;
        }
    }

    /// <summary>
    /// The list is rebuilt only when the town flag flips or the caller reports a change in
    /// available constructions, not on every call.
    /// </summary>
    public void SetState(bool hasTown, bool availableConstructionsHasChanged)
    {
        if (HasTown != hasTown)
        {
            HasTown = hasTown;
            UpdateOptions();
        }
        else if (availableConstructionsHasChanged)
        {
            UpdateOptions();
        }
    }

    private readonly List<ConstructionModel> _allConstructions = new();

    private void UpdateOptions()
    {
        // Upgraded recipes (UpgradeLevel above 0) are never listed. For Buildings, only buildings
        // whose CanStartTown equals !HasTown pass, so without a town only town-starting buildings
        // appear and with one only the others. A missing building record gives null, which is not
        // equal to a bool, so it is excluded.
        bool CompareFunc(ConstructionModel construction)
        {
            if (construction.UpgradeLevel > 0)
            {
                return false;
            }

            return _tab switch
            {
                ConstructionUiCategory.Buildings =>
                    construction.ConstructionUiCategory == ConstructionUiCategory.Buildings &&
                    BuildingDataBase.GetBuildingOrNull(construction.SpawnedId)?.CanStartTown == !HasTown,
                ConstructionUiCategory.Decorations =>
                    construction.ConstructionUiCategory == ConstructionUiCategory.Decorations,
                ConstructionUiCategory.Infrastructure =>
                    construction.ConstructionUiCategory == ConstructionUiCategory.Infrastructure,
                ConstructionUiCategory.Defense =>
                    construction.ConstructionUiCategory == ConstructionUiCategory.Defense,
                ConstructionUiCategory.Demolition =>
                    construction.ConstructionUiCategory == ConstructionUiCategory.Demolition,
                _ => false
            };
        }

        _allConstructions.Clear();
        foreach (var constructionId in GameState.ConstructionRecipes)
        {
            var construction = ConstructionDataBase.GetConstructionOrNull(constructionId);
            if (construction == null)
            {
                // An unknown recipe id is reported and skipped instead of stopping the rebuild.
                WarningHelper.Warning("Couldn't find construction with ID " + constructionId);
                continue;
            }

            if (!CompareFunc(construction))
            {
                continue;
            }

            _allConstructions.Add(construction);
        }

        // This is the page count rounded up. With 45 matches, (45 + 19) / 20 = 3 pages. With 0
        // matches the result is 0, which is raised to 1, and the spinner is hidden.
        _pageSpinner.Max = Math.Max(1, (_allConstructions.Count + MaxDisplayAmount - 1) / MaxDisplayAmount);
        if (_pageSpinner.Max == 1)
        {
            _pageSpinner.Visible = false;
        }
        else
        {
            _pageSpinner.Visible = true;
        }

        UpdateLayout();
    }

    private void UpdateLayout()
    {
        _constructionsGrid.ClearChildren();

        var displayed = 0;
        // Skips the earlier pages. On page 3 of 45 it skips 40, so 5 buttons fill columns 0 to 4
        // of row 0.
        foreach (var construction in _allConstructions.Skip((CurrentPage - 1) * MaxDisplayAmount))
        {
            var iconButton = new CandideConstructionButton(
                this,
                construction.IconId ?? "sam",
                IconFlag.Large,
                construction.Id,
                construction.RequiresTown)
            {
                GridColumn = displayed % Columns,
                GridRow = displayed / Columns,
                HorizontalAlignment = HorizontalAlignment.Center,
                VerticalAlignment = VerticalAlignment.Center,
                Margin = new CandideThickness(2),
                OnClickAction = () => { ConstructionWasSelected?.Invoke(this, construction); },
            };

            _constructionsGrid.AddChild(iconButton);

            displayed++;
            if (displayed >= MaxDisplayAmount)
            {
                break;
            }
        }

        // Empty holders fill the remaining slots, so the grid always has 20 cells and keeps its
        // size on a short last page.
        while (displayed < MaxDisplayAmount)
        {
            _constructionsGrid.AddChild(new CandideHolderBase
            {
                GridColumn = displayed % Columns,
                GridRow = displayed / Columns,
                HorizontalAlignment = HorizontalAlignment.Stretch,
                VerticalAlignment = VerticalAlignment.Stretch,
                Margin = new CandideThickness(2),
            });
            displayed++;
        }
    }
    
    /// <summary>
    /// Wraps around the tabs: from the last index, adding 1 gives 0. Going back adds TabsAmount - 1
    /// instead of subtracting 1, which steps back one place without a negative remainder, so index
    /// 0 goes to TabsAmount - 1.
    /// </summary>
    private void ControllerIncrementTab(int increment)
    {
        var index = (int) Tab;
        index += increment;
        index %= TabsAmount;
        Tab = (ConstructionUiCategory) index;
        _constructionsGrid.RequestFocus();
    }

    public override bool OnControllerNextWindowNavigation(bool forward)
    {
        // While a construction is being placed the tab stays unchanged and false is returned.
        if (ConstructionModeManager.Instance.ConstructingHandler.PlacingConstruction != null)
        {
            return false;
        }

        if (forward)
        {
            ControllerIncrementTab(1);
        }
        else
        {
            ControllerIncrementTab(TabsAmount - 1);
        }
        return true;
    }

    public override void Update(GameTime gameTime)
    {
        // Cleared before base.Update, because the child buttons set it during their own Update
        // when hovered; doing it the other way round would wipe the value each frame.
        HoveredConstruction = null;
        base.Update(gameTime);
    }

    /// <summary>
    /// Grid button for one recipe. Each frame it works out its pressed look and lock state from the
    /// placement in progress and the owning control's HasTown.
    /// </summary>
    private class CandideConstructionButton : CandideIconButton
    {
        private readonly ConstructionsOptionsControl _control;
        private readonly string _constructionId;
        private readonly bool _constructionRequiresTown;

        private bool _isLocked;

        public bool IsLocked
        {
            get => _isLocked;
            // Enabled changes only when the lock actually flips, so recomputing the lock every
            // frame does not keep rewriting it.
            set
            {
                if (_isLocked == value)
                {
                    return;
                }

                _isLocked = value;
                Enabled = !value;
            }
        }

        public CandideConstructionButton(ConstructionsOptionsControl control, string iconId, IconFlag sizeFlag,
            string constructionId,
            bool constructionRequiresTown) : base(iconId, sizeFlag)
        {
            _control = control;
            _constructionId = constructionId;
            _constructionRequiresTown = constructionRequiresTown;
            IsLocked = _constructionRequiresTown && !_control.HasTown;
        }

        public override void Update(GameTime gameTime)
        {
            // Shown as pressed while this recipe is the one being placed, compared by
            // DisplayConstructionId.
            ForcePress = _constructionId == ConstructionModeManager.PlacingConstruction?.DisplayConstructionId;
            // Recomputed every frame because HasTown can change after the button was created.
            IsLocked = _constructionRequiresTown && !_control.HasTown;
            if (IsHovered)
            {
                _control.HoveredConstruction = _constructionId;
            }

            base.Update(gameTime);
        }
    }
}
