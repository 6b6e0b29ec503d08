/*
 * Holds one particle's data as public component fields: general data with a mask, then visual
 * components, then physical and behavioural ones.
 */
using Calratec.Graphics;

namespace Calratec.Particles;

public class ParticleData
{
    public General General;
    public ParticleMasks Mask;

    public Drawable Drawable;
    public ParticleAnimation Animation;
    public Fade Fade;
    public HslDrift HslDrift;
    public LightSourceComponent LightSourceComponent;

    public Friction Friction;
    public Collision Collision;
    public Gravity Gravity;
    public TemperatureComponent Temperature;
    public CoinComponent Coin;
    public RollComponent Roll;
}
