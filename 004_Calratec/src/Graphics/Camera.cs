/*
 * Tracks a 2D camera center in world units and turns it into draw matrices, with smoothing, pixel
 * snapping and screen shake. Callers set the desired center X/Y directly or through a followed
 * target. Each Update eases CurrentX/CurrentY toward that center, snaps the result to whole screen
 * pixels in CurrentPx/CurrentPy, rolls new shake offsets from the decaying trauma value and
 * rebuilds the visible HitBox. GetMatrix, GetTranslateMatrix and GetScaleMatrix read the snapped
 * values and shake left by the last Update or jump, so a new position only shows in them after one
 * of those runs.
 */
using System;
using DorleZa.Shared.Helpers;
using DorleZa.Shared.Models;
using Calratec.World;
using Microsoft.Xna.Framework;
using Shared.Entity;
using Shared.Entity.Components;

namespace Calratec.Graphics;

public class Camera
{
    /// <summary>
    /// World-to-screen factors, so one world unit covers XScale by YScale screen pixels; both start
    /// at Globals.CameraScale.
    /// </summary>
    public float XScale = Globals.CameraScale;
    public float YScale = Globals.CameraScale;
    
    public float CameraAngle;
    
    public float X;
    public float Y;
    
    public EntityWrapper? Target;
    public bool Following;

    /// <summary>
    /// Shake strength kept in the range 0 to 1: AddTrauma caps it at 1 and Update lowers it by 2
    /// per second of game time, stopping at 0.
    /// </summary>
    private double _trauma = 0;
    readonly double _traumaDecayRate = 2d;
    readonly double _maxShakeTranslation = 16;
    readonly Random _shakeRandom = new();
    
    /// <summary>
    /// Easing factors: each Update moves the current center this fraction of the remaining gap,
    /// where 1 means snapping straight to the target.
    /// </summary>
    readonly float _averageSpeed = 1f;
    readonly float _transitionAverageSpeed = 0.05f;
    float _currentAverageSpeed = 1f;
    readonly float _averageRecoverySpeed = 0.02f;

    public RectangleF HitBox = default!;
    public float Margin;
    
    public float CurrentX;
    public float CurrentY;
    
    /// <summary>
    /// CurrentX/CurrentY rounded down to whole screen pixels and stored back in world units; the
    /// matrices use these.
    /// </summary>
    public float CurrentPx;
    public float CurrentPy;

    public bool Transitioning;

    float _shakeOffsetX;
    float _shakeOffsetY;

    public Vector2 PositionCenter => new(X, Y);
    public Vector2 CurrentPositionCenter => new(CurrentX, CurrentY);
    public Vector2 CurrentPixelOffset => new(CurrentPx, CurrentPy);

    public void AddTrauma(double amount)
    {
        _trauma = Math.Min(1, _trauma + amount);
    }

    /// <summary>
    /// Takes a top-left corner and stores the matching center, e.g. a 1280 pixel wide viewport at
    /// scale 2 adds 320 to x.
    /// </summary>
    public void SetOrigin(float x, float y)
    {
        X = x + Globals.GraphicsDevice.Viewport.Width / (2f * XScale);
        Y = y + Globals.GraphicsDevice.Viewport.Height / (2f * YScale);
    }

    public void SetCenter(float x, float y)
    {
        X = x;
        Y = y;
    }

    public void JumpTo(float x, float y)
    {
        X = x;
        Y = y;
        
        CurrentX = X;
        CurrentY = y;
        
        // Snaps to the screen pixel grid, e.g. CurrentX 10.3 at scale 2 gives 20.6, cast to 20,
        // back to 10; the int cast truncates, so negative values move toward zero.
        CurrentPx = (int)(CurrentX * XScale) / XScale;
        CurrentPy = (int)(CurrentY * YScale) / YScale;
    }

    public void SetCenterToTarget()
    {
        if (Target == null) return;

        // A target below the floor at -16 leaves the center where it was.
        if (Target.FloorHeight <= -16 && Target.Position.Z <= -16) return;

        // Subtracts height from Y so an entity raised in Z is centered where it is drawn higher on
        // screen.
        SetCenter(Target.Position.X, 
            Target.Position.Y - Target.Position.Z);
    }

    public void Move(float x, float y)
    {
        X += x;
        Y += y;
    }

    /// <summary>
    /// Shifts the target and the snapped pixel offset together, so matrices built before the next
    /// Update already show the move; CurrentX/CurrentY are left to the Update easing.
    /// </summary>
    public void MoveImmediately(float x, float y)
    {
        X += x;
        Y += y;
        CurrentPx += x;
        CurrentPy += y;
    }

    public void FollowTarget(EntityWrapper entity)
    {
        Target = entity;
        
        // Following is true only for a non-null entity, so passing null stops following.
        Following = entity != null;
    }

    public void JumpToTarget()
    {
        if (Target == null) return;

        // Unlike SetCenterToTarget, this centers on the position projected by ToScreenSpace and
        // skips the below-floor check.
        var targetScreenPosition = Target.Position.ToScreenSpace();
        
        SetCenter(targetScreenPosition.X,
            targetScreenPosition.Y);
        
        CurrentX = X;
        CurrentY = Y;
        
        CurrentPx = (int)(CurrentX * XScale) / XScale;
        CurrentPy = (int)(CurrentY * YScale) / YScale;
    }

    /// <summary>
    /// Builds scale, then rotation, then moves the pixel offset to the viewport center and adds
    /// shake; with equal scales the point (CurrentPx, CurrentPy) lands at the screen center plus
    /// the shake offset.
    /// </summary>
    public Matrix GetMatrix()
    {
        Matrix translation = Matrix.CreateTranslation(CurrentPx, CurrentPy, 0);

        translation.M11 = XScale;
        translation.M22 = YScale;
        translation.M33 = 1f;
        
        Matrix rotation = Matrix.CreateRotationZ(CameraAngle);

        translation *= rotation;
        
        translation.Translation = -new Vector3(translation.Translation.X * XScale, 
            translation.Translation.Y * YScale, 0);

        translation.Translation += new Vector3(Globals.GraphicsDevice.Viewport.Width / 2f,
            Globals.GraphicsDevice.Viewport.Height / 2f, 0);
        
        translation.Translation += new Vector3(_shakeOffsetX, _shakeOffsetY, 0);

        return translation;
    }

    /// <summary>
    /// Removes shake converted back to world units, e.g. a 4 pixel shake at scale 2 takes 2 off
    /// CurrentPx.
    /// </summary>
    public Vector2 GetCameraOffsetWithoutScaling()
    {
        return new Vector2(CurrentPx - _shakeOffsetX / XScale, CurrentPy - _shakeOffsetY / YScale);
    }

    /// <summary>
    /// Places the camera on its target with no easing; CurrentPx/CurrentPy catch up at the next
    /// Update.
    /// </summary>
    public void Fix()
    {
        SetCenterToTarget();
        KeepInsideMap();

        CurrentX = X;
        CurrentY = Y;
    }

    public void KeepInsideMap()
    {
    }

    /// <summary>
    /// Only a temporary factor: Update pulls it back toward 1 by 2% of the gap each frame, e.g. 0.1
    /// becomes 0.118 after one frame.
    /// </summary>
    public void SetSpeed(float v)
    {
        _currentAverageSpeed = v;
    }
    
    public void Update(GameTime gameTime)
    {
        if (Following && Target != null)
        {
            // Drops a removed target, or one with Vitals whose health went below zero; health of
            // exactly 0 keeps following.
            if (Target.Removed || Target.Mask.HasFlags(Component.Vitals) && Target.Health < 0)
            {
                Following = false;
                Target = null;
            }
        }

        if (Following)
        {
            SetCenterToTarget();

            if (!Transitioning)
            {
                KeepInsideMap();

                CurrentX += (X - CurrentX) * _currentAverageSpeed;
                CurrentY += (Y - CurrentY) * _currentAverageSpeed;

                _currentAverageSpeed += (_averageSpeed - _currentAverageSpeed) * _averageRecoverySpeed;
            }
            else
            {
                // Transitions ease at a fixed 0.05 and leave the current factor at 0.05, so after
                // the transition the easing restarts slowly and recovers frame by frame.
                CurrentX += (X - CurrentX) * _transitionAverageSpeed;
                CurrentY += (Y - CurrentY) * _transitionAverageSpeed;

                _currentAverageSpeed = _transitionAverageSpeed;
            }
        }

        else
        {
            CurrentX += (X - CurrentX) * _currentAverageSpeed;
            CurrentY += (Y - CurrentY) * _currentAverageSpeed;

            _currentAverageSpeed += (_averageSpeed - _currentAverageSpeed) * _averageRecoverySpeed;
        }
        
        CurrentPx = (int)(CurrentX * XScale) / XScale;
        CurrentPy = (int)(CurrentY * YScale) / YScale;
        
        // Squaring makes shake fall off quickly, e.g. trauma 0.5 allows at most 16 × 0.25 = 4
        // pixels each way, and it reaches 0 after 0.25 seconds.
        double trauma2 = _trauma * _trauma;
        _shakeOffsetX = (float)(_maxShakeTranslation * trauma2 * (_shakeRandom.NextDouble() * 2 - 1));
        _shakeOffsetY = (float)(_maxShakeTranslation * trauma2 * (_shakeRandom.NextDouble() * 2 - 1));
        _trauma = Math.Max(0, _trauma - _traumaDecayRate * gameTime.ElapsedGameTime.TotalSeconds);
        
        var width = Globals.GraphicsDevice.Viewport.Width / XScale;
        var height = Globals.GraphicsDevice.Viewport.Height / YScale;
        
        // World-space rectangle of the visible area around the unsnapped, unshaken center, e.g.
        // 1280×720 at scale 2 gives 640×360.
        HitBox = new RectangleF(CurrentX - width / 2, CurrentY - height / 2, width, height);
    }

    /// <summary>
    /// True when the current center lies at least half a viewport inside the map on both axes,
    /// allowing 1 world unit of slack on each side.
    /// </summary>
    public bool IsCurrentWithinBoundary()
    {
        if (CurrentX + 1f < Globals.GraphicsDevice.Viewport.Width / (2f * XScale))
        {
            return false;    
        }
        
        if (CurrentX - 1f > OldInteriorWorldHandler.MainWorld.Map.PixelWidth - Globals.GraphicsDevice.Viewport.Width / (2f * XScale))
        {
            return false;    
        }
        
        if (CurrentY + 1f < Globals.GraphicsDevice.Viewport.Height / (2f * YScale))
        {
            return false;    
        }
        
        if (CurrentY - 1f > OldInteriorWorldHandler.MainWorld.Map.PixelHeight - Globals.GraphicsDevice.Viewport.Height / (2f * YScale))
        {
            return false;    
        }
        
        return true;
    }

    public Matrix GetTranslateMatrix()
    {
        // Holds the whole-number part of the pixel offset; GetScaleMatrix holds the remaining
        // fraction, e.g. CurrentPx 10.5 gives -10 here and -0.5 there, before scaling.
        Matrix translation = Matrix.CreateTranslation((int)-CurrentPx, (int)-CurrentPy, 0);

        translation.Translation += new Vector3(Globals.GraphicsDevice.Viewport.Width / (2f * XScale), 
            Globals.GraphicsDevice.Viewport.Height / (2f * YScale), 0);

        return translation;
    }

    public Matrix GetScaleMatrix()
    {
        Matrix translation = Matrix.CreateTranslation(-CurrentPx + (int)CurrentPx,
            -CurrentPy + (int)CurrentPy, 0);

        translation.Translation *= new Vector3(
            XScale,
            YScale, 0);
        
        translation.Translation += new Vector3(_shakeOffsetX, _shakeOffsetY, 0);

        translation.M11 = XScale;
        translation.M22 = YScale;
        // A zero Z scale flattens depth to 0.
        translation.M33 = 0f;

        // Moving to the viewport center, rotating and moving back makes CameraAngle turn the view
        // around the screen center.
        translation.Translation -= new Vector3(
            Globals.GraphicsDevice.Viewport.Width / 2f, 
            Globals.GraphicsDevice.Viewport.Height / 2f, 0);

        Matrix rotation = Matrix.CreateRotationZ(CameraAngle);

        translation *= rotation;

        translation.Translation += new Vector3(
            Globals.GraphicsDevice.Viewport.Width / 2f, 
            Globals.GraphicsDevice.Viewport.Height / 2f, 0);

        return translation;
    }
    
    /// <summary>
    /// Shallow copy: the clone shares the same Target and the same Random used for shake.
    /// </summary>
    public Camera Clone() => (Camera)MemberwiseClone();
}
