/*
 * Shows up to ten aura icons for the local player, either only buffs or only non-buffs, depending
 * on the constructor flag. The constructor builds a fixed row of AuraHolder slots once. Each
 * Update reads the player's current aura list and fills the slots in list order with the auras
 * that pass the filter, then clears every slot left over. The holders themselves are never
 * replaced; only their AuraInstance changes.
 */
using Calratec.CandideUI.Components.Holder;
using Calratec.CandideUI.Containers;
using Calratec.CalratecUI.Containers;
using Shared.Aura;
using Shared.Entity;
using System.Collections.Generic;
using Shared.Data;
using static Calratec.GameModels.GameState;
using Calratec.Database;
namespace Calratec.CandideUI.UserControls
{
    public class BuffsUserControl : CandidePanel
    {
        private readonly bool _buffs;
        private readonly bool _controllerFocusable;
        /// <summary>
        /// The constructor reads this value to decide how many holder slots to create, and Update
        /// uses it as the fill limit.
        /// </summary>
        public int MaxVisibleAuras = 10;

        private readonly List<AuraHolder> _auraBuffHolders = new List<AuraHolder>();

        public BuffsUserControl(bool buffs, bool controllerFocusable = false)
        {
            _buffs = buffs;
            _controllerFocusable = controllerFocusable;
            var stackPanel = new CalratecHorizontalStackPanel
            {
                GridRow = 0,
                GridColumn = 1,
                Margin = new CandideThickness(6, 0, 0, 0),
                VerticalAlignment = VerticalAlignment.Center
            };
            for (int i = 0; i < MaxVisibleAuras; i++)
            {
                // Slots in a non-buff row get a red background; buff rows pass null and keep the
                // default.
                var auraHolder = new AuraHolder(false)
                {
                    Background = !_buffs ? Microsoft.Xna.Framework.Color.Red : null,
                    Margin = new CandideThickness(0, 0, 2, 0)
                };
                _auraBuffHolders.Add(auraHolder);
                stackPanel.AddChild(auraHolder);
            }
            AddChild(stackPanel);
        }

        public override void Update(Microsoft.Xna.Framework.GameTime gameTime)
        {
            base.Update(gameTime);

            EntityWrapper player = Globals.Game.Player;
            // While the player entity is removed or the local character is dead, Update returns
            // early, so the slots keep the auras they showed last.
            if (player.Removed || (LocalPlayer.Character?.Dead ?? false))
            {
                return;
            }

            List<Shared.Aura.AbstractAura<Shared.Entity.EntityWrapper>>? auras = player.System.General[player.Eid].Auras;

            // A null aura list empties every slot instead of leaving stale icons.
            if (auras == null)
            {
                foreach (AuraHolder auraInstanceHolder in _auraBuffHolders)
                {
                    auraInstanceHolder.AuraInstance = null;
                }
                return;
            }

            UpdateAuraInstances(_auraBuffHolders, _buffs);

            void UpdateAuraInstances(List<AuraHolder> auraList, bool isBuffs)
            {

                int slotIndex = 0;

                // Example for a buff row with auras [buff A, debuff B, buff C]: A fills slot 0, B
                // is skipped, C fills slot 1, and the loop below clears slots 2 to 9.
                foreach (AbstractAura<EntityWrapper> aura in auras)
                {
                    if (slotIndex >= MaxVisibleAuras)
                    {
                        break;
                    }

                    var auraInfo = AuraDataBase.GetAuraOrMissing(aura.BaseState.BaseAuraId);

                    // An aura is shown only if its buff flag matches this row and both its display
                    // id and its icon id are non-blank. Skipped auras do not use up a slot.
                    if (isBuffs == auraInfo.IsBuff && !string.IsNullOrWhiteSpace(auraInfo.AuraDisplayId))
                    {
                        var displayInfo = AuraDisplayInfoDataBase.GetDisplayInfoOrMissing(auraInfo.AuraDisplayId);
                        if (!string.IsNullOrWhiteSpace(displayInfo.IconId))
                        {
                            auraList[slotIndex].AuraInstance = aura;
                            slotIndex++;
                        }
                    }
                }

                while (slotIndex < MaxVisibleAuras)
                {
                    auraList[slotIndex].AuraInstance = null;
                    slotIndex++;
                }

            }
        }

        /// <summary>
        /// Returns no focus target unless the control was created as controller-focusable.
        /// </summary>
        public override CandideUiElement? GetFocusable()
        {
            if (_controllerFocusable)
            {
                return base.GetFocusable();
            }
            return null;
        }
    }
}
