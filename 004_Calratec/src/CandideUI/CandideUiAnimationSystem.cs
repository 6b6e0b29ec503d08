/*
 * Runs short-lived holder animations and a shared highlight pulse, all kept in static state. Play
 * methods queue animation records, Update advances and expires them by frame time, and Draw
 * renders whatever is still queued. Entering animations slide an icon from a start point toward a
 * target with eased motion and fade out over their second half. Holder animations show an animated
 * fire icon at a fixed spot until their timer runs out. Update has to run each frame for motion,
 * expiry and the pulse to progress.
 */
using Calratec.CandideUI.Components.Holder;
using Calratec.Database;
using DorleZa.Shared.Graphics;
using DorleZa.Shared.Helpers;
using DorleZa.Shared.Models;
using Microsoft.Xna.Framework;
using System;
using System.Collections.Generic;
using System.Linq;
using Calratec.CalratecUI;

namespace Calratec.CandideUI
{
    public static class CandideUiAnimationSystem
    {
        private static readonly List<HolderEnteringAnimationData> HolderEnteringAnimations = new List<HolderEnteringAnimationData>();

        private static readonly List<HolderAnimationData> HolderAnimations = new List<HolderAnimationData>();


        /// <summary>
        /// The highlight timer bounces between 0 and HighlightFadeTime, and the sign gives the
        /// current direction.
        /// </summary>
        private static short _highlightTimerSign = 1;
        private static float _highlightTimer = 0;
        private static readonly float HighlightFadeTime = 1f;
        public static float GetIconHighlightOpacity()
        {
            // Maps the pulse timer to an opacity between 0 and 0.9; a timer of 0.5 gives 0.45.
            return MathHelper.Lerp(0, 0.9f, _highlightTimer / HighlightFadeTime);
        }

        /// <summary>
        /// start and target positions are in worldposition!
        /// </summary>
        /// <param name="icon"></param>
        /// <param name="targetPos"></param>
        /// <param name="startingScreenPosition"></param>
        /// <param name="time"></param>
        public static void PlayHolderEnteringAnimation(Icon icon, Vector2 targetPos, Vector2 startingScreenPosition, float time)
        {
            Vector2 startPos = startingScreenPosition;
            Vector2 endPos = targetPos;

            // Calculate the direction vector from startPoint to endPoint
            Vector2 direction = endPos - startPos;
            // Motion is stored as a distance along the x-axis plus a rotation by the start-to-end
            // angle, so Draw only has to rotate a scalar travel distance.
            direction.Normalize();

            // Calculate the angle between the direction vector and the x-axis
            Matrix rotationMatrix = Matrix.CreateRotationZ((float)Math.Atan2(direction.Y, direction.X));

            // Timer counts down from time while TravelTime keeps the full duration, so their ratio
            // gives the remaining share.
            HolderEnteringAnimations.Add(new HolderEnteringAnimationData
            {
                Timer = time,
                TravelTime = time,
                CurrentTravel = 0,
                Icon = icon,
                RotationMatrix = rotationMatrix,
                StartPos = startingScreenPosition,
                TravelMax = (endPos - startPos).Length()
            });

        }

        public static void PlayHolderAnimation(Vector2 startPos, Vector2 size, HolderAnimationType type, float time = 1f)
        {
            HolderAnimations.Add(new HolderAnimationData
            {
                Type = type,
                Area = new RectangleF(startPos,size),
                Timer = time,
                Icon = IconDataBase.GetIconOrMissing("fire").GetIcon(IconFlag.Animated)
            });
        }


        public static void Update(GameTime gameTime)
        {

            float deltaTime = (float)gameTime.ElapsedGameTime.TotalSeconds;
            // The record types are classes, so their fields can be updated through the foreach
            // variable.
            foreach (HolderEnteringAnimationData data in HolderEnteringAnimations)
            {
                // Progress is 1 minus the remaining share, eased and then scaled to the full
                // distance. With a 2 s travel and 1 s left, a progress of 0.5 is eased and lerped
                // toward TravelMax. It is computed before this frame's time is subtracted.
                data.CurrentTravel = MathHelper.Lerp(0, data.TravelMax, InterpolationHelper.QuadInOut(1f - (data.Timer / data.TravelTime)));
                data.Timer -= deltaTime;

            }

            // Expired records are removed after the loop, because a List cannot be changed while
            // it is being enumerated.
            HolderEnteringAnimations.RemoveAll((d) => d.Timer <= 0);
            foreach (HolderAnimationData data in HolderAnimations)
            {
                data.Timer -= deltaTime;
            }

            HolderAnimations.RemoveAll((d) => d.Timer <= 0);

            //highlight flash
            _highlightTimer += _highlightTimerSign * deltaTime;
            // Clamps at either end and reverses direction, so the pulse rises for one second and
            // then falls for one.
            if (_highlightTimer > HighlightFadeTime)
            {
                _highlightTimerSign = -1;
                _highlightTimer = HighlightFadeTime;
            }
            else if (_highlightTimer < 0)
            {
                _highlightTimerSign = 1;
                _highlightTimer = 0;
            }
        }

        public static void Draw(UiRenderContext context)
        {
            context.Begin();
            foreach (HolderEnteringAnimationData data in HolderEnteringAnimations)
            {
                // Rotates the travelled distance into the start-to-end direction. RotationMatrix
                // is a field, so it can be passed by ref.
                Vector2 rotatedTarget = UiMathExtensions.Transform(new Vector2(data.CurrentTravel, 0), ref data.RotationMatrix);
                Vector2 targetPos = data.StartPos + rotatedTarget;
                float t = 1;
                // Full opacity during the first half of the travel, then a linear fade. With
                // TravelTime 2 and Timer 0.5 the factor is 1 - 0.5/1 = 0.5.
                if (data.Timer / data.TravelTime < 0.5f)
                {
                    t = MathHelper.Lerp(1, 0, 1f - (data.Timer / (data.TravelTime * 0.5f)));
                }
                context.DrawIcon(data.Icon, targetPos, Vector2.One, 0, new Color(Color.White, t));
            }

            //animations
            foreach (HolderAnimationData data in HolderAnimations)
            {
                // Holder animations are drawn at the area's top-left corner at scale one.
                context.DrawIcon(data.Icon, data.Area.TopLeft, Vector2.One, 0);
            }
            context.End();
        }
    }



    /// <summary>
    /// Countdown record for a fixed-position animation, removed once Timer reaches zero.
    /// </summary>
    public class HolderAnimationData
    {
        public RectangleF Area;
        public HolderAnimationType Type;
        public float Timer;
        public Icon Icon;
    }

    /// <summary>
    /// Record for an icon sliding away from StartPos; CurrentTravel runs from 0 toward TravelMax
    /// over TravelTime.
    /// </summary>
    public class HolderEnteringAnimationData
    {
        public Icon Icon;
        public Vector2 StartPos;
        public float TravelMax;
        public float CurrentTravel;
        public Matrix RotationMatrix;


        public float TravelTime;

        /// <summary>
        /// Remaining seconds, counting down from TravelTime to zero.
        /// </summary>
        public float Timer;
    }
}
