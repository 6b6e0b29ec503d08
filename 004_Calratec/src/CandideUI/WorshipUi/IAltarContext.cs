/*
 * Contract exposing a background sprite sheet and accepting altar snapshots through SetState.
 */
using Calratec.CandideUI.WorshipUi.Altar;
using DorleZa.Shared.Graphics;

namespace Calratec.CandideUI.WorshipUi;

public interface IAltarContext
{
    SpriteSheet GetBackground { get; } 
    void SetState(AltarState state);
}
