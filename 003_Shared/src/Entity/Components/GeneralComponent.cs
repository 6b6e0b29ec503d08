/*
 * Per-entity component holding identity, position, motion, floor height, sprite and mesh render
 * settings, frame timing and the attached auras. Update clears one-frame extra velocity and damps
 * horizontal velocity by friction. Accelerate sets a horizontal acceleration, and GetNextPosition
 * projects where velocity carries the entity in one Fdt step. Being a struct, these methods change
 * the stored component only when called on it in place, not on a copy.
 */
using System;
using System.Collections.Generic;
using DorleZa.Shared;
using DorleZa.Shared.Attributes;
using DorleZa.Shared.Annotations;
using DorleZa.Shared.Graphics;
using DorleZa.Shared.Helpers;
using DorleZa.Shared.Models;
using DorleZa.Shared.Serialization;
using DorleZa.Shared.Serialization.Attributes;
using Microsoft.Xna.Framework;
using Shared.Aura;

namespace Shared.Entity.Components;

[EntityComponent]
public struct GeneralComponent
{
    [Unmanaged] public int IncId;
    public Guid Id;
    public Guid BaseGuid;
    public float Direction;
    public string Name;

    public Vector2 OldPosition2;
    public Vector3 Position;
    public bool Immovable;
    public bool IsAllowedInPits;

    public Vector3 Velocity;
    public Vector3 ExtraVelocity;
    public bool UpdatedExtraVelocity;
    public Vector3 Acceleration;

    public float FloorHeight;
    public int StandingOnEntityId;
    public int StandingOnEntityIncId;
    public float HeightFromFloor
    {
        // The getter gives Position.Z minus FloorHeight. The setter keeps FloorHeight and moves
        // Position.Z, so FloorHeight 2 and value 3 give Z 5.
        readonly get => Position.Z - FloorHeight;
        set => Position.Z = value + FloorHeight;
    }
    public float FloorHeightCheckTimer;


    public double Friction;
    public double AirFriction;
    public float AccelerationScale;
    public float GravityScale;
    public float DistanceWalked;
    public float SortOffset;
    

    public SpriteSheet SpriteSheet;
    public SpriteSheet ShadowSpriteSheet;
    public int Frame;
    /// <summary>
    /// With no sprite sheet, the raw Frame is returned.
    /// </summary>
    public int GetRotatedFrame() => SpriteSheet?.GetRotatedFrame(Frame, Direction) ?? Frame;

    public Color Color;
    public Vector4 FlashColor;
    public bool Visible;

    public bool Render3D;
    public bool RotateSprite;
    public IndexedMesh EntityMesh;
    public Vector3 MeshOffset;
    public float DepthOffset;
    public bool HasFull3DMesh;
    public bool HasNoShadow;
    public bool UsesSpac;
    public bool DrawWithNoise;

    public float Highlight;

    public Material Material;

    public bool UsePositionBasedUvs;

    public float Fdt;

    public double Dt;

    public EntityWrapper Wrapper;
    public List<AbstractAura<EntityWrapper>> Auras;

    public Vector4 GetUvFrame()
    {
        return SpriteSheet.GetVectorFrame(Frame, Direction);
    }
    public void Update()
    {
        // Immovable entities keep their extra velocity and are not damped.
        if (Immovable)
        {
            return;
        }

        // ExtraVelocity is cleared on every update, so it adds to GetNextPosition only until the
        // next Update.
        ExtraVelocity = Vector3.Zero;
        UpdatedExtraVelocity = false;
        
        ApplyFriction();
    }

    public void ApplyFriction()
    {
        // Friction is treated as a per-second factor raised to the frame time, so damping does not
        // depend on frame rate. Friction 0.5 with Dt 0.5 gives about 0.707 per frame, and two such
        // frames give 0.5. Air friction applies from 0.1 above the floor upward.
        var frictionToApply = HeightFromFloor < 0.1f ? Math.Pow(Friction, Dt) : Math.Pow(AirFriction, Dt);
        var factor = (float)frictionToApply;
        
        // Only X and Y are damped; vertical velocity is untouched.
        Velocity.X *= factor;
        Velocity.Y *= factor;
    }
        
    public void Accelerate(Vector2 delta)
    {
        Acceleration.X = delta.X;
        Acceleration.Y = delta.Y;
        // The length includes the current Acceleration.Z, and the division scales Z too. With Z at
        // 0, delta (3,4) becomes (0.6,0.8), while delta (0.3,0.4) is kept as is.
        float magnitude = Acceleration.LengthSquared();
        if (magnitude > 1)
        {
            Acceleration /= MathF.Sqrt(magnitude);
        }
    }

    public void Accelerate(Vector2 direction, float scale)
    {
            
        // A zero direction cannot be normalized, so it stays zero and the acceleration becomes
        // zero. Any other direction is cut to unit length, so scale alone sets the size: direction
        // (0,2) with scale 5 gives (0,5).
        if (direction == Vector2.Zero)
        {
            Acceleration.X = 0;
            Acceleration.Y = 0;
        }
        else
        {
            direction.Normalize();    
        }
            
        Acceleration.X = direction.X * scale;
        Acceleration.Y = direction.Y * scale;
    }

    public Vector2 GetNextPosition()
    {
        // Adds ExtraVelocity to Velocity for one Fdt step. Position (10,0), velocity (4,0), extra
        // (1,0) and Fdt 0.5 give (12.5,0).
        return new Vector2(Position.X + (Velocity.X + ExtraVelocity.X) * Fdt,
            Position.Y + (Velocity.Y + ExtraVelocity.Y) * Fdt);
    }
        
    /// <summary>
    /// Same projection, but from a given starting point instead of Position.
    /// </summary>
    public Vector2 GetNextPosition(Vector2 position)
    {
        return new Vector2(position.X + (Velocity.X + ExtraVelocity.X) * Fdt,
            position.Y + (Velocity.Y + ExtraVelocity.Y) * Fdt);
    }

    public void DisposeAuras(EntityRemoveInfo? removeInfo = null)
    {
        if (Auras == null)
        {
            return;
        }
        // With removal info, each aura first hears the removal type. In both branches each aura's
        // effect is removed before it is disposed, and the list is emptied at the end.
        if (removeInfo != null)
        {
            var value = removeInfo.Value;
            foreach (var aura in Auras)
            {
                aura.OnAuraEntityRemoved(Wrapper, value.RemoveType);
                aura.RemoveEffect(Wrapper);
                aura.Dispose();
            }
        }
        else
        {
            foreach (var aura in Auras)
            {
                aura.RemoveEffect(Wrapper);
                aura.Dispose();
            }
        }
        Auras.Clear();
    }

    /// <summary>
    /// Uses only the given velocity and ignores ExtraVelocity.
    /// </summary>
    public Vector2 GetNextPosition(Vector3 velocity)
    {
        return new Vector2(Position.X + velocity.X * Fdt, Position.Y + velocity.Y * Fdt);
    }

    public override string ToString()
    {
        return $"{Name} - Position: {Position} - Id: {Id}";
    }
}
