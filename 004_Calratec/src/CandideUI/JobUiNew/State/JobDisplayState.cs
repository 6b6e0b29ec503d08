/*
 * Holds the data a job window shows, split into optional sections such as inventories, resources,
 * recipes, furniture, shops, work orders and sources. Each section is one of the small classes
 * below, or null when the job has no such part. Clear resets the error flag, the ids and every
 * section, so one instance can be reused for another job. The orders section also flags orders
 * that are pending deletion and sums what those orders have committed.
 */
using Calratec.CalratecUI.Helpers;
using Calratec.GameModels.Models.Jobs;
using ObteRa.Models;
using System;
using System.Collections.Generic;

namespace Calratec.CandideUI.JobUiNew.State;

public class JobDisplayState
{
    public bool Error;
    public Guid JobId;
    public Guid BuildingId;
    /// <summary>
    /// Each section is null when absent, and Clear sets all nine back to null.
    /// </summary>
    public JobInventoryStorageState? InventoryStorageState;
    public JobInventoryOutputState? InventoryOutputState;
    public JobResourceStorageState? ResourceStorageState;
    public JobPlayerInventoryState? PlayerInventoryState;
    public JobRecipesState? RecipesState;
    public JobFurnitureState? FurnitureState;
    public JobShopState? ShopState;
    public JobOrdersState? OrdersState;
    public JobSourcesState? SourcesState;
    public Guid? CitizenId;
    public int CitizenJobLevel;

    public void Clear()
    {
        Error = false;
        JobId = Guid.Empty;
        BuildingId = default;
        CitizenId = default;
        InventoryStorageState = null;
        ResourceStorageState = null;
        InventoryOutputState = null;
        PlayerInventoryState = null;
        RecipesState = null;
        FurnitureState = null;
        ShopState = null;
        OrdersState = null;
        SourcesState = null;
    }
}

/// <summary>
/// The members marked required in these section classes must be set in every object initializer.
/// </summary>
public class JobFurnitureState
{
    public required List<string> Furnitures;
}

public class JobInventoryOutputState
{
    public Guid InventoryId;
}

public class JobInventoryStorageState
{
    public Guid InventoryId;
    public required Dictionary<string, int> AvailableItemIds;
}

public class JobOrdersState
{
    public List<WorkOrder> WorkOrders { get; private set; }
    /// <summary>
    /// The caller's list is kept rather than copied. Each order whose id is a key in
    /// workOrdersSlatedForDeletion is marked; the float values are not read. Orders not in the map
    /// keep the IsSetForDeletion value they already had.
    /// </summary>
    public void SetWorkOrders(List<WorkOrder> jobWorkOrders,
        Dictionary<Guid, float> workOrdersSlatedForDeletion)
    {
        WorkOrders = jobWorkOrders;
        foreach (var workOrder in WorkOrders)
        {
            if (workOrdersSlatedForDeletion.ContainsKey(workOrder.Model.Id))
            {
                workOrder.IsSetForDeletion = true;
            }
        }
    }
    /// <summary>
    /// Calls AddMaterialAmount once per committed resource entry of every order. WorkOrders is null
    /// until SetWorkOrders runs, so that call must come first.
    /// </summary>
    public Shared.Models.Construction.ConstructionMaterialsAggregate GetReservedResourceAggregate()
    {
        var aggregate = new Shared.Models.Construction.ConstructionMaterialsAggregate();
        foreach (var workOrder in WorkOrders)
        {
            foreach (var resourceAmount in workOrder.Model.CommittedIngredients.ResourceAmounts)
            {
                aggregate.AddMaterialAmount(resourceAmount.ResourceId, resourceAmount.Amount);
            }
        }

        return aggregate;
    }

    /// <summary>
    /// Does the same for committed item ingredients, adding each one by item id and amount.
    /// </summary>
    public Shared.Models.Items.ItemMaterialsAggregate GetReservedItemsAggregate()
    {
        var aggregate = new Shared.Models.Items.ItemMaterialsAggregate();
        foreach (var workOrder in WorkOrders)
        {
            foreach (var itemAmount in workOrder.Model.CommittedIngredients.ItemIngredients)
            {
                aggregate.AddMaterialAmount(itemAmount.ItemId, itemAmount.Amount);
            }
        }

        return aggregate;
    }

    /// <summary>
    /// Id of the order currently being worked on, if any. It is set separately from WorkOrders.
    /// </summary>
    public Guid? CurrentWorkOrderId;
}

public class JobPlayerInventoryState
{
    public Guid InventoryId;
}

public class JobRecipesState
{
    public required Dictionary<string, Shared.Data.DataModels.WorkRecipeModel> Recipes;
    public required WorkRecipeFilter[] Filters;
}

public class JobResourceStorageState
{
    public required Guid ResourceStorageId;
    public required Dictionary<string, int> AvailableResources;
}

public class JobShopState
{
    public required Guid JobId;
    public required List<string> Shops;
}

public class JobSourcesState
{
    public required IReadOnlyCollection<SourceModel> Sources;
}
