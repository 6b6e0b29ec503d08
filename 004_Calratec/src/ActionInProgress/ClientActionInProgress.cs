/*
 * Turns an Interact press into a hit, critical, miss or failure for a timed action bar. The result
 * goes into KeyPressedType and HitInfo, and KeyPressedTimer starts a short input cooldown.
 * Subclasses supply the event areas, the running Timer, the drawing and their own OnFail reaction.
 */
using System;
using Calratec.Input;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Shared.ActionInProgress;
using Shared.Entity;
using Shared.Text;

namespace Calratec.ActionInProgress;

public abstract class ClientActionInProgress : AbstractActionInProgress
{
    protected ClientActionInProgress(ActionInProgressHitArea[] hitAreas, EntityWrapper entity, ActionInProgressAnimation animationType, IActionInProgressController controller, float requiredProgress, float length = 1, bool repeat = false) : base(hitAreas, entity, animationType, controller, requiredProgress, length, repeat)
    {
    }

    /// <summary>
    /// While KeyPressedTimer is positive, presses are ignored and all three HitInfo flags are
    /// cleared. This means flags set by a press are wiped on the next check made during the
    /// cooldown.
    /// </summary>
    protected override void CheckKeys()
    {
        if (KeyPressedTimer > 0)
        {
            HitInfo.IsHit = false;
            HitInfo.Critical = false;
            HitInfo.IsFail = false;
            return;
        }
        if (Keybinds.Interact.Pressed())
        {
            foreach (var eventArea in EventAreas)
            {
                // The window is inclusive at both ends: StartTime 0.8 with Length 0.15 accepts any
                // Timer from 0.8 to 0.95. Only the first matching area in EventAreas counts,
                // because every case returns.
                if (eventArea.StartTime <= Timer && eventArea.Length + eventArea.StartTime >= Timer)
                {
                    switch (eventArea.Type)
                    {
                        // A Bad area sets no cooldown and calls OnFail(true).
                        case ActionInProgressEventType.Bad:
                            KeyPressedType = KeyPressedType.Fail;
                            HitInfo.IsFail = true;
                            HitInfo.Critical = false;
                            HitInfo.IsHit = false;
                            OnFail(true);
                            break;
                        case ActionInProgressEventType.Normal:
                            KeyPressedType = KeyPressedType.Hit;
                            HitInfo.IsHit = true;
                            HitInfo.Critical = false;

                            KeyPressedTimer = 0.1f;
                            break;
                        case ActionInProgressEventType.Crit:
                            KeyPressedType = KeyPressedType.Crit;
                            HitInfo.IsHit = true;
                            HitInfo.Critical = true;
                            KeyPressedTimer = 0.1f;
                            break;
                        default:
                            throw new ArgumentOutOfRangeException();
                    }
                    return;
                }
            }

            // Reached only when no area contains Timer. A miss is flagged as a failure without
            // calling OnFail, and it gets a 0.5 cooldown against 0.1 for a hit.
            KeyPressedType = KeyPressedType.Miss;
            HitInfo.IsHit = false;
            HitInfo.Critical = false;
            HitInfo.IsFail = true;
            KeyPressedTimer = 0.5f;
        }
    }
}
