/*
 * Lists recipes as clickable holders in a five-column grid inside a vertical scroll viewer, and
 * fills out the last row with empty holders. The grid is rebuilt whenever the recipes or the
 * inventory change. After each rebuild one holder is clicked: a pending requested id first, then
 * the last clicked one, then the first recipe. Clicks and hovers are reported through
 * SelectedRecipeChanged and HoveredRecipeChanged.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Calratec.CandideUI.Components.Holder;
using Calratec.CandideUI.Containers;
using Calratec.GameModels.Models.Items;
using Shared.Data;
using Calratec.CandideUI;

namespace Calratec.CalratecUI.UserControls;

public class HolderGridRecipesScrollView : CandidePanel
{
    public event EventHandler<ItemRecipe> SelectedRecipeChanged;

    public event EventHandler<ItemRecipe> HoveredRecipeChanged;

    /// <summary>
    /// Holders take this inventory as their source when created, so a new reference rebuilds the
    /// grid.
    /// </summary>
    public SimpleInventory Inventory
    {
        get => _inventory;
        set
        {
            if (ReferenceEquals(_inventory, value))
            {
                return;
            }

            _inventory = value;
            InvalidateRecipes();
        }
    }

    private int _rowCount = 0;
    private const int CraftingGridColumnCount = 5;

    private List<ItemRecipe> _recipes;
    
    private SimpleInventory _inventory;
    
    /// <summary>
    /// _selectedRecipe is the id last clicked, and _preSelectedRecipe is an id waiting to be
    /// clicked after the next rebuild.
    /// </summary>
    private string _selectedRecipe;
    private string _preSelectedRecipe;

    /// <summary>
    /// Rows come from rounded-up division. For 12 recipes, 12 / 5 = 2 with a remainder of 2, so
    /// there are 3 rows and 15 cells. A null list throws on Count.
    /// </summary>
    public void SetRecipes(List<ItemRecipe> recipeList)
    {
        _rowCount = recipeList.Count / CraftingGridColumnCount;
        if (recipeList.Count % CraftingGridColumnCount != 0)
        {
            _rowCount += 1;
        }
        _recipes = recipeList;
        InvalidateRecipes();
    }

    public readonly CandideGrid Grid = new();

    public HolderGridRecipesScrollView()
    {
        var v = new CandideVerticalScrollViewer()
        {
            Height = 60,
            VerticalScrollBackground = Microsoft.Xna.Framework.Color.Black,
        };
        v.SetChild(Grid);
        AddChild(v);
    }

    /// <summary>
    /// Clicks the matching holder if the grid already has it. Otherwise the id stays pending, and
    /// the next InvalidateRecipes selects it. Filler holders have no recipe and are skipped.
    /// </summary>
    public void SetSelectedRecipe(string recipe)
    {
        _preSelectedRecipe = recipe;
        foreach (var child in Grid.ChildrenEnumerable)
        {
            if (child is not CandideItemRecipe holder || holder.ItemRecipe is null)
            {
                continue;
            }

            if (holder.ItemRecipe.Id != recipe)
            {
                continue;
            }

            holder.OnMouseFullClick();
            _preSelectedRecipe = null;
            return;
        }
    }

    public void InvalidateRecipes()
    {
        Grid.ClearChildren();

        if (_recipes is null || _recipes.Count == 0)
        {
            return;
        }

        // With no request and no earlier click, the first recipe is chosen. An earlier click is
        // restored only when nothing else is pending.
        if (_preSelectedRecipe is null && _selectedRecipe is null)
        {
            _preSelectedRecipe = _recipes[0].Id;
        }
        else if (_preSelectedRecipe is null && _selectedRecipe is not null)
        {
            _preSelectedRecipe = _selectedRecipe;
        }
        CandideItemRecipe firstRecipeHolder = null;
        
        int i = 0;
        foreach (var recipe in _recipes)
        {
            var recipeHolder = new CandideItemRecipe
            {
                GridColumn = i % CraftingGridColumnCount,
                GridRow = i / CraftingGridColumnCount,
                Margin = new CandideThickness(1),

                ItemRecipe = recipe,
                SourceInventory = Inventory,

                AcceptsPickup = false,
                SpecialActive = false,
            };
            recipeHolder.Clicked += (sender, args) =>
            {
                _selectedRecipe = recipe.Id;
                SelectedRecipeChanged?.Invoke(recipeHolder, recipe);
            };
            recipeHolder.MouseEntered += (sender, args) =>
            {
                HoveredRecipeChanged?.Invoke(recipeHolder, recipe);
            };

            // The matching holder is remembered here and clicked after the loop, once the grid is
            // complete.
            if (!string.IsNullOrEmpty(_preSelectedRecipe))
            {
                if (_preSelectedRecipe == recipe.Id)
                {
                    firstRecipeHolder = recipeHolder;
                    _preSelectedRecipe = null;
                }
            }
            

            Grid.AddChild(recipeHolder);
            i++;
        }
        
        // Fills the rest of the last row with empty holders. With 12 recipes, i runs from 12 to
        // 14.
        for (; i < CraftingGridColumnCount * _rowCount; i++)
        {
            Grid.AddChild(new CandideItemRecipe
            {
                GridColumn = i % CraftingGridColumnCount,
                GridRow = i / CraftingGridColumnCount,
                Margin = new CandideThickness(1),
            });
        }

        // If the pending id matched no recipe, the first child is clicked instead. The early
        // return skips the final clear, so the id stays pending for the next rebuild.
        if (_preSelectedRecipe is not null && firstRecipeHolder is null)
        {
            var child = Grid.ChildrenEnumerable.FirstOrDefault();
            child?.OnMouseFullClick();
            return;
        }
        else if (firstRecipeHolder is not null)
        {
            firstRecipeHolder.OnMouseFullClick();
        }

        _preSelectedRecipe = null;
    }
}
