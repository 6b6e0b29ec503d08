using Microsoft.Xna.Framework;

namespace Calratec.Combat;

/// <summary>
/// Settings for how one explosion looks and sounds. Every field has a default, so a new instance
/// gives a lit, particle-spawning blast with no sound, sprites, shake or crack.
/// </summary>
public class VisualExplosionData {
    /// <summary>
    /// Show that the explosion was made towards a specific direction.
    /// </summary>
    public bool UseDirection = false;

    /// <summary>
    /// Only meaningful when UseDirection is set; otherwise it stays the zero vector.
    /// </summary>
    public Vector3 Direction;

    /// <summary>
    /// Sound optional.
    /// </summary>
    public bool MakeSound = false;
    public bool DrawExplosionSprites = false;
    public bool Screenshake = false;
    public bool LeaveCrack = false;

    public bool UseLightSource = true;
    /// <summary>
    /// Full white by default.
    /// </summary>
    public Vector3 LightColor = Vector3.One;

    public bool SpawnDirtParticles = true;
    public bool SpawnSparkParticles = true;
    public bool SmokeInShockwave = true;

    public int ParticleAmount = 5;
    public int SparkParticleAmount = 10;
    public float CrackLifeLength = 10f;

    //Default radious, strength and speed
    public float Radius = 32f;
    public float Strength = 10f;
    public float Speed = 1f;
}
