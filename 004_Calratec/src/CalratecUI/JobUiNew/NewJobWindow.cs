/*
 * Hosts a job's interaction window as three panels laid out left to right (resources and items, a
 * middle panel, a right panel), each 524 pixels high (32 * 16 + 12). While shown, the window
 * listens to the shared JobUiContext. It subscribes to the context's state events and activates
 * the context for its job. Each event handler then reads the current slices of JobUiContext.State
 * and pushes them into the panels that display them. Closing reverses this: it unsubscribes,
 * resets dragged content and deactivates the context. Each frame the window forwards the game time
 * to JobUiContext.Update, and an error event or removal of the job's citizen closes the window.
 */
using System;
using Calratec.CandideUI.Components.Buttons;
using Calratec.CalratecUI.Containers;
using Calratec.CandideUI.Containers;
using Calratec.CandideUI.ProximityWindows;
using Microsoft.Xna.Framework;
using Calratec.CandideUI.JobUiNew.State;
using Calratec.CandideUI.JobUiNew.UserControls;
using Calratec.CandideUI;
using Calratec.CandideUI.JobUiNew;

namespace Calratec.CalratecUI.JobUiNew;

public class NewJobWindow : ProximityExtendedWindow
{
    /// <summary>
    /// Job passed to JobUiContext.Activate each time the window is shown, so reopening the same
    /// window reactivates the same job.
    /// </summary>
    private readonly Guid _jobId;

    private readonly JobResourcesAndItemsUserControl _resourcesAndItemsUserControl;
    /// <summary>
    /// Public readonly, so outside code can reach the middle panel but not replace it; its height
    /// of 32 * 16 + 12 = 524 matches the window height set in the constructor.
    /// </summary>
    public readonly JobMiddleUserControl MiddleUserControl = new()
    {
        Margin = new CandideThickness(9, 0, 9, 0),
        Height = 32 * 16 + 12
    };

    private readonly JobRightUserControl _rightUserControl = new()
    {
        Margin = new CandideThickness(9, 0, 9, 0),
        Height = 32 * 16 + 12,
        ControllerContainFocus = true,
    };

    /// <summary>
    /// Builds the layout only; nothing is subscribed and no job is activated until OnWindowShown.
    /// </summary>
    public NewJobWindow(Guid jobId) : base(
        WindowGraphics.Standard)
    {
        Height = 32 * 16 + 12;
        VerticalAlignment = VerticalAlignment.Stretch;
        _jobId = jobId;
        var rowPanel = new CalratecHorizontalStackPanel()
        {
            VerticalAlignment = VerticalAlignment.Stretch,
            DefaultRowProportion = Proportion.Fill
        };
        _resourcesAndItemsUserControl = new JobResourcesAndItemsUserControl(this)
        {
            Margin = new CandideThickness(0, 0, 9, 0),
            ControllerContainFocus = true
        };
        // Children are added in display order, left to right, which must agree with the navigation
        // links wired below.
        rowPanel.AddChild(_resourcesAndItemsUserControl);
        rowPanel.AddChild(MiddleUserControl);
        rowPanel.AddChild(_rightUserControl);

        SetChild(rowPanel);
        
        // Links controller navigation into a chain, left panel ↔ middle ↔ right panel: moving
        // right off the left panel tries to enter the middle one, and so on, with no link past
        // either end.
        _resourcesAndItemsUserControl.OnControllerNavigatedRight = MiddleUserControl.ControllerTryNavigateInto;
        MiddleUserControl.OnControllerNavigatedLeft = _resourcesAndItemsUserControl.ControllerTryNavigateInto;
        MiddleUserControl.OnControllerNavigatedRight = _rightUserControl.ControllerTryNavigateInto;
        _rightUserControl.OnControllerNavigatedLeft = MiddleUserControl.ControllerTryNavigateInto;
    }

    protected override void OnWindowShown()
    {
        // Handlers are attached before Activate, so any state update raised while the context
        // activates already reaches this window.
        JobUiContext.StateUpdated_Error += OnUpdate_Error;
        JobUiContext.StateUpdated_JobFetched += OnUpdate_JobFetched;
        JobUiContext.StateUpdated_StorageInventoryChanged += OnUpdate_StorageInventory;
        JobUiContext.StateUpdated_OuputInventoryChanged += OnUpdate_OutputInventory;
        JobUiContext.StateUpdated_ResourceStorageChanged += OnUpdate_ResourceStorage;
        JobUiContext.StateUpdated_PlayerInventoryChanged += OnUpdate_PlayerInventoryChanged;
        JobUiContext.StateUpdated_CitizenChanged += OnUpdateCitizenChanged;
        JobUiContext.StateUpdated_RecipesFurnitureShopChanged += OnUpdate_RecipesFurnitureShopChanged;
        JobUiContext.StateUpdated_WorkOrdersChanged += OnUpdate_WorkOrdersChanged;
        JobUiContext.Activate(_jobId);
        base.OnWindowShown();
    }

    protected override void OnWindowClosed()
    {
        base.OnWindowClosed();
        // Every handler attached in OnWindowShown is removed here; a handler left attached would
        // keep JobUiContext pushing state into this closed window's panels.
        JobUiContext.StateUpdated_Error -= OnUpdate_Error;
        JobUiContext.StateUpdated_JobFetched -= OnUpdate_JobFetched;
        JobUiContext.StateUpdated_StorageInventoryChanged -= OnUpdate_StorageInventory;
        JobUiContext.StateUpdated_OuputInventoryChanged -= OnUpdate_OutputInventory;
        JobUiContext.StateUpdated_ResourceStorageChanged -= OnUpdate_ResourceStorage;
        JobUiContext.StateUpdated_PlayerInventoryChanged -= OnUpdate_PlayerInventoryChanged;
        JobUiContext.StateUpdated_CitizenChanged -= OnUpdateCitizenChanged;
        JobUiContext.StateUpdated_RecipesFurnitureShopChanged -= OnUpdate_RecipesFurnitureShopChanged;
        JobUiContext.StateUpdated_WorkOrdersChanged -= OnUpdate_WorkOrdersChanged;
        // Dragged content is reset on every close, so a drag begun in this window does not carry
        // on after it.
        CandideExtendedInteractionsHandler.ResetDraggedContent();
        JobUiContext.Deactivate();
    }

    /// <summary>
    /// A work order change touches three views: the right panel's orders, the middle panel's
    /// inventory view, and the left panel's orders with its resource storage.
    /// </summary>
    private void OnUpdate_WorkOrdersChanged(object sender, EventArgs e)
    {
        _rightUserControl.SetState(
            JobUiContext.State.JobId,
            JobUiContext.State.SourcesState,
            JobUiContext.State.CitizenId,
            JobUiContext.State.InventoryOutputState,
            JobUiContext.State.OrdersState);
        MiddleUserControl.SetInventoryState(
            JobUiContext.State.InventoryStorageState,
            JobUiContext.State.ResourceStorageState,
            JobUiContext.State.PlayerInventoryState);
        _resourcesAndItemsUserControl.SetWorkOrdersState(
            JobUiContext.State.OrdersState,
            JobUiContext.State.ResourceStorageState);
    }

    /// <summary>
    /// The flag tells whether the job lost its citizen; if so the window closes, otherwise only the
    /// right panel, which takes the citizen id, is refreshed.
    /// </summary>
    private void OnUpdateCitizenChanged(object sender, bool citizenWasRemoved)
    {
        if (citizenWasRemoved)
        {
            Close();
        }
        else
        {
            _rightUserControl.SetState(
                JobUiContext.State.JobId,
                JobUiContext.State.SourcesState,
                JobUiContext.State.CitizenId,
                JobUiContext.State.InventoryOutputState,
                JobUiContext.State.OrdersState);
        }
    }

    /// <summary>
    /// Storage, player inventory and resource storage changes (this handler and the two below) all
    /// refresh the same inventory triple on the left and middle panels, because each panel takes
    /// the three states together.
    /// </summary>
    private void OnUpdate_StorageInventory(object sender, EventArgs e)
    {
        _resourcesAndItemsUserControl.SetState(
            JobUiContext.State.InventoryStorageState,
            JobUiContext.State.ResourceStorageState,
            JobUiContext.State.PlayerInventoryState);
        MiddleUserControl.SetInventoryState(
            JobUiContext.State.InventoryStorageState,
            JobUiContext.State.ResourceStorageState,
            JobUiContext.State.PlayerInventoryState);
    }

    /// <summary>
    /// Only the right panel shows the output inventory, so only it is refreshed.
    /// </summary>
    private void OnUpdate_OutputInventory(object sender, EventArgs e)
    {
        _rightUserControl.SetState(
            JobUiContext.State.JobId,
            JobUiContext.State.SourcesState,
            JobUiContext.State.CitizenId,
            JobUiContext.State.InventoryOutputState,
            JobUiContext.State.OrdersState);
    }

    private void OnUpdate_PlayerInventoryChanged(object sender, EventArgs e)
    {
        _resourcesAndItemsUserControl.SetState(
            JobUiContext.State.InventoryStorageState,
            JobUiContext.State.ResourceStorageState,
            JobUiContext.State.PlayerInventoryState);
        MiddleUserControl.SetInventoryState(
            JobUiContext.State.InventoryStorageState,
            JobUiContext.State.ResourceStorageState,
            JobUiContext.State.PlayerInventoryState);
    }

    private void OnUpdate_ResourceStorage(object sender, EventArgs e)
    {
        _resourcesAndItemsUserControl.SetState(
            JobUiContext.State.InventoryStorageState,
            JobUiContext.State.ResourceStorageState,
            JobUiContext.State.PlayerInventoryState);
        MiddleUserControl.SetInventoryState(
            JobUiContext.State.InventoryStorageState,
            JobUiContext.State.ResourceStorageState,
            JobUiContext.State.PlayerInventoryState);
    }

    /// <summary>
    /// The only handler that refreshes every panel with every state slice, including the middle
    /// panel's recipes, furniture and shop.
    /// </summary>
    private void OnUpdate_JobFetched(object sender, EventArgs e)
    {
        _resourcesAndItemsUserControl.SetState(
            JobUiContext.State.InventoryStorageState,
            JobUiContext.State.ResourceStorageState,
            JobUiContext.State.PlayerInventoryState);
        MiddleUserControl.SetState(
            JobUiContext.State.RecipesState,
            JobUiContext.State.FurnitureState,
            JobUiContext.State.ShopState);
        MiddleUserControl.SetInventoryState(
            JobUiContext.State.InventoryStorageState,
            JobUiContext.State.ResourceStorageState,
            JobUiContext.State.PlayerInventoryState);
        _rightUserControl.SetState(
            JobUiContext.State.JobId,
            JobUiContext.State.SourcesState,
            JobUiContext.State.CitizenId,
            JobUiContext.State.InventoryOutputState,
            JobUiContext.State.OrdersState);
    }

    private void OnUpdate_RecipesFurnitureShopChanged(object sender, EventArgs e)
    {
        MiddleUserControl.SetState(JobUiContext.State.RecipesState, JobUiContext.State.FurnitureState,
            JobUiContext.State.ShopState);
    }

    /// <summary>
    /// Any error reported by the context closes the window; no partial state is left on screen.
    /// </summary>
    private void OnUpdate_Error(object sender, EventArgs e)
    {
        Close();
    }

    public override void Update(GameTime gameTime)
    {
        base.Update(gameTime);
        // The context is advanced only while this window is being updated, after the base window's
        // own update.
        JobUiContext.Update(gameTime);
    }
}
