/*
 * Shows the player's auras as two fixed rows of icon slots, buffs above debuffs, beside a health
 * bar. The constructor builds every slot once and keeps each row's slots in a list whose order
 * matches its stack. Each Update reads the player's aura collection, filters it separately for
 * each row, puts matching auras into slots in order and clears the rest. Slots are only added in
 * the constructor, so each list always holds exactly MaxVisibleAuras entries.
 */
using Calratec.CandideUI.Components;
using Calratec.CandideUI.Components.Holder;
using Calratec.CandideUI.Containers;
using Calratec.CalratecUI.Containers;
using Calratec.CalratecUI.UserControls;

namespace Calratec.CandideUI.Windows;

public class AuraWindow : CandideWindow
{
    /// <summary>
    /// Caps how many auras each row can show. It is also the number of holders created per list,
    /// which UpdateAuraInstances indexes directly.
    /// </summary>
    public const int MaxVisibleAuras = 10;
    
    private readonly List<AuraHolder> _auraBuffHolders = [];
    private readonly List<AuraHolder> _auraDebuffHolders = [];

    public AuraWindow(WindowGraphics graphics) : base(graphics)
    {
        var panel = new CandidePanel();

        var grid = new CandideGrid
        {
            ColumnsProportions = { Proportion.Auto, Proportion.Auto },
            Height = 76
        };

        var buffStack = new CalratecHorizontalStackPanel
        {
            GridRow = 0,
            GridColumn = 1,
            Margin = new(6, 0, 0, 3)
        };
        var debuffStack = new CalratecHorizontalStackPanel
        {
            GridRow = 1,
            GridColumn = 1,
            Margin = new(6, 3, 0, 0)
        };

        // Both lists and both stacks are filled in the same loop, so index i in a list is also the
        // i-th child of its stack.
        for (var i = 0; i < MaxVisibleAuras; i++)
        {
            AuraHolder buff = new(false)
            {
                Margin = new(2, 0, 0, 0)
            };
            _auraBuffHolders.Add(buff);
            buffStack.AddChild(buff);
            
            AuraHolder debuff = new(true)
            {
                Margin = new(2, 0, 0, 0)
            };
            _auraDebuffHolders.Add(debuff);
            debuffStack.AddChild(debuff);
        }

        grid.AddChild(new HealthBar
        {
            GridRowSpan = 2
        });
        grid.AddChild(buffStack);
        grid.AddChild(debuffStack);
        
        panel.AddChild(grid);
        
        if (Globals.UnlockHealthBarWindow)
        {
            CandideWindowAnchorDrag dragComponent = new(this, new(0, 0, 16, 57));
            panel.AddChild(dragComponent);
        }

        SetChild(panel);
    }

    public override void Update(GameTime gameTime)
    {
        base.Update(gameTime);
        
        var player = Globals.Game.Player;
        // When the player is removed or the local character is dead, the slots keep the auras from
        // the last update instead of being cleared.
        if (player.Removed || (GameModels.GameState.LocalPlayer.Character?.Dead ?? false))
        {
            return;
        }
        
        var auras = player.System.General[player.Eid].Auras;
        // A null aura collection empties every slot in both rows.
        if (auras == null)
        {
            foreach (var aura in _auraBuffHolders)
            {
                aura.AuraInstance = null;
            }
            
            foreach (var aura in _auraDebuffHolders)
            {
                aura.AuraInstance = null;
            }

            return;
        }
        
        UpdateAuraInstances(_auraBuffHolders, true);
        UpdateAuraInstances(_auraDebuffHolders, false);
        return;
        
        // Walks the full aura collection once per row and places matching auras into consecutive
        // slots from index 0. Auras of the other category, or without a display id or icon id, are
        // skipped and take no slot. Example: with [buff A, debuff B, buff C], the buff pass fills
        // slots 0 and 1 with A and C, and the debuff pass fills slot 0 with B.
        void UpdateAuraInstances(List<AuraHolder> auraList, bool isBuffs)
        {
            var count = 0;
            foreach (var aura in auras)
            {
                // Once every slot is filled, any remaining matching auras are dropped.
                if (count >= MaxVisibleAuras) 
                    break;
                
                var info = Shared.Data.AuraDataBase.GetAuraOrMissing(aura.BaseState.BaseAuraId);
                
                if (isBuffs != info.IsBuff || 
                    string.IsNullOrWhiteSpace(info.AuraDisplayId) ||
                    string.IsNullOrWhiteSpace(Database.AuraDisplayInfoDataBase.GetDisplayInfoOrMissing(info.AuraDisplayId).IconId))
                {
                    continue;
                }
                
                auraList[count].AuraInstance = aura;
                count++;
            }

            // Clears slots that held auras on an earlier frame with more matches, so stale icons
            // do not stay visible.
            while (count < MaxVisibleAuras)
            {
                auraList[count].AuraInstance = null;
                count++;
            }
        }
    }

    public override CandideUiElement? GetFocusable()
    {
        return null;
    }
}
