/*
 * Shows the job's shops under a centred "Job_Shop" title in a vertical stack. SetShopState hides
 * the whole column when there is no state, the job is not active, or the job has no shops;
 * otherwise it passes the shop list to the display control.
 */
using Calratec.CandideUI.Components;
using Calratec.CandideUI.Containers;
using Calratec.CandideUI.Helpers;
using Calratec.CandideUI.JobUiNew.State;
using Calratec.CandideUI.JobUiNew.UserControls.SubControls;
using Calratec.CandideUI.UserControls;
using Calratec.GameModels;
using Calratec.GameModels.Models.Citizens;
using Calratec.GameModels.Models.Jobs;
using Calratec.Graphics;
using Microsoft.Xna.Framework;

namespace Calratec.CandideUI.JobUiNew.UserControls;

public class MiddleShopUserControl : CandidePanel
{
    private readonly ShopDisplayControl _shopControl;

    public MiddleShopUserControl()
    {
        var stack = new CandideVerticalStackPanel
        {
            HorizontalAlignment = HorizontalAlignment.Stretch
        };

        _shopControl = new ShopDisplayControl
        {
            HorizontalAlignment = HorizontalAlignment.Center
        };
        var title = new TranslationCenteredTextLayout(new Point(135, 27))
        {
            TextStyle = CandideTextStyle.Title,
            StringId = "Job_Shop",
            TextAlign = FontStashSharp.RichText.TextHorizontalAlignment.Center,
            HorizontalAlignment = HorizontalAlignment.Center
        };
        stack.AddChild(title);
        stack.AddChild(_shopControl);

        AddChild(stack);
    }

    public void SetShopState(JobShopState? shopState)
    {
        // The shop control is cleared before hiding, so stale shops are not kept for a later
        // state.
        if (shopState == null || !GameState.TryGetActiveJob(shopState.JobId, out Job? job) || shopState.Shops.Count == 0)
        {
            _shopControl.SetShops(null);
            Visible = false;
            return;
        }

        Visible = true;
        
        // Becomes visible before the shops are set, on every non-null state with at least one
        // shop.
        _shopControl.SetShops(shopState.Shops);
    }

    public void SetInventoryState(JobInventoryStorageState? inventoryStorageState, JobResourceStorageState? resourceStorageState, JobPlayerInventoryState? playerInventoryState)
    {
    }
}
