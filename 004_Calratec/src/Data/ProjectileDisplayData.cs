/*
 * Holds the display settings for one projectile: its sprite sheet and frame or animation, an
 * optional mesh transform, light, sounds, particle emitter, tint and offsets. The Offsets setter
 * accepts only an array of exactly eight vectors.
 */
using System;
using Calratec.Graphics.VFX;
using DorleZa.Shared.Graphics;
using Microsoft.Xna.Framework;

namespace Calratec.Data;

public class ProjectileDisplayData
{
    public required string Id;
    public SpriteSheet SpriteSheet;
    public int Frame;
    public FrameAnimation? Animation;
    public bool Vertical = false;
    public Matrix? MeshTransform;
    public ProjectileLightSourceArgs? LightSource;
    public ProjectileAudioEventArgs? AudioEventArgs;
    public bool DoNotRotateMeshTransform;
    public string ParticleEmitterId;
    public bool RotateParticleEmitter;
    /// <summary>
    /// Defaults give an opaque white tint, with all four components at 1, and an animation time
    /// scale of 1.
    /// </summary>
    public Vector4 Color = Vector4.One;
    public float AnimationTimeScale = 1;
    public ProjectileAudioEventArgs? TerrainHitSound;
    public Vector3? Offset;
    internal bool DoNotRotateSprite;
    private Vector3[] _offsets;

    public Vector3[] Offsets
    {
        get => _offsets;
        set
        {
            // A null or wrong-length array throws ArgumentException, and the previously stored
            // offsets are kept.
            if (value != null && value.Length == 8)
            {
                _offsets = value;
            }
            else
            {
                throw new ArgumentException("Offsets array must have exactly 8 elements.");
            }
        }
    }
}
