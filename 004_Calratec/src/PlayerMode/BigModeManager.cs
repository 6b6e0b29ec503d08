/*
 * Container mode for town editing that forwards every per-frame call to one sub-mode manager
 * chosen by SubMode. A caller sets Town and WorkbenchEntity and then switches to this mode.
 * OnEntering activates ConstructionContext for that town and enters the stored sub-mode.
 * EnterSubMode hands the town data to the target singleton before calling its OnEntering, and Exit
 * clears the town data and switches back to StandardModeManager.
 */
using Calratec.CandideUI;
using Calratec.Input;
using Calratec.Scene;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Shared;
using Shared.Entity;
using Calratec.PlayerMode.Furniture;
using Calratec.PlayerMode.Construction;
using Calratec.PlayerMode.Logistics;
using ObteRa.Models.Town;
using Calratec.UISystems;
using Shared.Combat;

namespace Calratec.PlayerMode;

public class BigModeManager : AbstractModeManager
{
    public static readonly BigModeManager Instance = new();

    public EntityWrapper WorkbenchEntity;
    public TownModel Town;
    public override CandideDesktop CandideDesktop { get; set; } = new();
    
    public SubMode SubMode;
    public SubMode PreviousSubMode = SubMode.None;

    public override void OnEntering()
    {
        Globals.Game.Healthbar.Hide();
        RtsPlayerInputController.Activate();
        RtsPlayerInputController.Instance.CheckForControllerUiDisabled = true;
        RtsPlayerInputController.Instance.MaxDistance *= 2f;
        
        HUDHandler.CurrentController = HUDController.ConstructionFurnitureModeManager;
        
        ConstructionContext.Activate(Town);
        EnterSubMode(SubMode);
    }

    public void Exit()
    {
        WorkbenchEntity = null;
        Town = null;
        
        Globals.Game.SetModeManager(StandardModeManager.Instance);
        // SubMode and PreviousSubMode are reset only after SetModeManager, so anything run during
        // the switch still sees the sub-mode that was active. The next entry starts in
        // Construction.
        SubMode = SubMode.Construction;
        PreviousSubMode = SubMode.None;
    }

    public override void OnLeaving()
    {
        Globals.Game.Healthbar.Show();
        RtsPlayerInputController.Instance.CheckForControllerUiDisabled = false;
        SubModeManager.OnLeaving();
        ConstructionContext.Deactivate();
    }

    /// <summary>
    /// Clears the town and runs OnEntering again, so ConstructionContext is reactivated with a null
    /// town and the current sub-mode is entered anew.
    /// </summary>
    public void TownRemoved()
    {
        Town = null;
        OnEntering();
    }

    public void EnterSubMode(SubMode subMode)
    {
        // OnLeaving runs only on a real change. Asking for the current sub-mode again re-runs its
        // OnEntering without leaving it first.
        if (SubMode != subMode)
        {
            SubModeManager.OnLeaving();
        }

        // PreviousSubMode takes the old value even when it equals the new one.
        PreviousSubMode = SubMode;
        SubMode = subMode;
        switch (SubMode)
        {
            case SubMode.Construction:
                // Each target singleton receives its town data here, before its OnEntering below
                // reads it. Screenshot and Furniture get a null name or id when Town is null.
                ConstructionModeManager.Instance.WorkbenchEntity = WorkbenchEntity;
                ConstructionModeManager.Instance.Town = Town;
                break;
            case SubMode.Logistics:
                LogisticsModeManager.Instance.Town = Town;
                break;
            case SubMode.Screenshot:
                ScreenshotTownModeManager.Instance.TownName = Town?.GetLocalizedName(); 
                break;
            case SubMode.Furniture:
                FurnitureModeManager.Instance.TownId = Town?.Id;
                FurnitureModeManager.Instance.InWorkbench = true;
                break;
            case SubMode.None:
                break;
            default:
                throw new ArgumentOutOfRangeException();
        }

        SubModeManager.OnEntering();
    }

    public override void Update(GameTime gameTime)
    {
        SubModeManager.Update(gameTime);
    }

    public override void DrawUI(UiRenderContext renderContext)
    {
        SubModeManager.DrawUI(renderContext);
    }

    public override void DrawInWorldUi(SpriteBatch batch)
    {
        SubModeManager.DrawInWorldUi(batch);
    }

    public override void DrawCursor(SpriteBatch batch)
    {
        SubModeManager.DrawCursor(batch);
    }

    public override void DrawUI(SpriteBatch batch)
    {
        SubModeManager.DrawUI(batch);
    }

    public override void OnPlayerDamaged(DamageResult damageResult)
    {
        // Aggro damage is ignored; any other damage closes the whole mode.
        if (damageResult.DamageInfo.DamageSourceType == DamageSourceType.MonsterAggro)
            return;
        
        Exit();
    }

    /// <summary>
    /// Maps SubMode to its singleton manager. None selects BigModeEmptyManager, and an undefined
    /// value throws.
    /// </summary>
    AbstractModeManager SubModeManager => SubMode switch
    {
        SubMode.Construction => ConstructionModeManager.Instance,
        SubMode.Logistics => LogisticsModeManager.Instance,
        SubMode.Screenshot => ScreenshotTownModeManager.Instance,
        SubMode.Furniture => FurnitureModeManager.Instance,
        SubMode.None => BigModeEmptyManager.Instance,
        _ => throw new ArgumentOutOfRangeException()
    };
}
