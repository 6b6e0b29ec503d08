/*
 * Wraps one frame animation as a state for the animation state machine, advancing it by scaled
 * time and reporting when the state may be left. A looping animation with no exit time counts as
 * done from the start. With an exit time, done is true only for the update in which the exit point
 * is crossed. A non-looping animation is done once the animation reports it has finished and timed
 * out. SetPropertiesForEntity copies the sprite sheet and current frame onto the entity.
 */
using Calratec.Entities.Ai;
using Calratec.Graphics;
using Calratec.Graphics.VFX;
using DorleZa.Shared.Graphics;
using DorleZa.Shared.Helpers;
using DorleZa.Shared.Models.SpritesAnimationCollections;
using DorleZa.Shared.Serialization.Attributes;
using Microsoft.Xna.Framework;
using Shared.Entity;

namespace Calratec.Entities.Animations
{
    public class AnimationState : IAnimationState
    {
        public string StateName { get; set; }
        public DorleZa.Shared.Graphics.FrameAnimation Animation;
        [Unmanaged]
        public readonly SpriteSheet? SpriteSheet;

        public float TimeScale { get; set; } = 1f;
        
        private bool _hasExitTime;
        private float _exitTime;
        private bool _exitTimeHasBeenEvaluated;
        private bool _isDone;

        public AnimationState(AnimationStateModel model)
        {
            Animation = model.Animation;
            SpriteSheet = model.SpriteSheet;
            StateName = model.Name;
            _hasExitTime = model.HasExitTime;
            _exitTime = model.ExitTime;
            // A looping state without an exit time never finishes on its own, so it is treated as
            // done at once; Update never changes this, and every matching transition may fire.
            _isDone = Animation.Loop && !model.HasExitTime;
        }

        public void Restart()
        {
            Animation.Restart();
            _exitTimeHasBeenEvaluated = false;
        }

        public int GetCurrentFrame() => Animation.CurrentFrame;
        public int GetCurrentFrameIndex() => Animation.CurrentIndex;

        public void Update(float dt)
        {
            // With no frames the animation is never advanced and the state keeps its initial done
            // value.
            if (Animation.Frames.Length == 0) return;

            Animation.Update(dt * TimeScale);
            
            if (_hasExitTime && Animation.Loop)
            {
                // Done is cleared each update, so it stays true only for the single update where
                // the exit point is reached.
                _isDone = false;
                var timeLength = Animation.TimeLength();
                // Below 1 the exit time is a fraction of each loop, compared with the time inside
                // the current cycle; at 1 or more it is a multiple of the whole length, compared
                // with total elapsed time. Example: length 2 s and exit 0.5 fires each loop when
                // cycle time reaches 1 s; exit 2 fires when the counter reaches 4 s.
                var exitTimeLessThanOne = _exitTime < 1;
                if (!_exitTimeHasBeenEvaluated)
                {
                    if (exitTimeLessThanOne
                            ? Animation.TimeCounter % timeLength >= (timeLength * _exitTime)
                            : Animation.TimeCounter >= (timeLength * _exitTime))
                    {
                        _exitTimeHasBeenEvaluated = true;
                        _isDone = true;
                    }
                }

                // Once cycle time wraps back below the exit point the flag resets, so a fractional
                // exit fires again on the next loop; an exit of 1 or more fires only once until
                // Restart.
                if (exitTimeLessThanOne && _exitTimeHasBeenEvaluated && Animation.TimeCounter % timeLength < (timeLength * _exitTime))
                {
                    _exitTimeHasBeenEvaluated = false;
                }
            }
            else if (!Animation.Loop) _isDone = Animation.DoneAndTimed();
        }

        public void SetPropertiesForEntity(EntityWrapper entity)
        {
            if (SpriteSheet != null) entity.SpriteSheet = SpriteSheet;
            if (Animation.Frames.Length > 0) entity.Frame = Animation.CurrentFrame;
        }

        public bool IsDone()
        {
            return _isDone;
        }
    }
}
