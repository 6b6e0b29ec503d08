/*
 * Holds graphics quality options stored in graphics.json and pushes part of them into renderer
 * state. Setters flag only real changes, Load copies a stored instance through them, and Clone
 * copies the backing fields directly. ApplySettings sets the post-processing switches and
 * depth-of-field values on static renderer members from the DeferredRenderer static import, and
 * turns the particle level into ParticlesScale.
 */
using Calratec.Graphics;
using DorleZa.Shared.Helpers;
using Microsoft.Xna.Framework.Graphics;
using SharpDX.Direct3D11;
using System.Text.Json.Serialization;
using Calratec.Particles;
using static Calratec.Graphics.DeferredRenderer;

namespace Calratec.UserSettings;

public class GraphicsUserSettings : UserSettingsCategory<GraphicsUserSettings>
{
    private bool _waterReflections;
    private bool _waterCaustics;
    private int _fogIntensity;
    /// <summary>
    /// Public and derived: only ApplySettings sets it, from ParticleEffects, and neither Clone nor
    /// Load copies it.
    /// </summary>
    public float ParticlesScale;
    private int _particleEffects;
    private int _floorNoise;
    private int _grassField;
    private int _directionalShadowMapResolution;
    private bool _ambientOcclusion;
    private int _depthOfField;
    private int _depthOfFieldStrength;
    private bool _chromaticAberration;
    private bool _filmGrain;
    private bool _lensDistortion;

    protected override string GetSettingsFilePath()
    {
        return "graphics.json";
    }

    public bool WaterReflections
    {
        get => _waterReflections;
        set
        {
            // Equal values return early, so HasChanges stays unchanged unless a value really
            // differs; every setter in this class follows this pattern.
            if (_waterReflections == value)
            {
                return;
            }

            _waterReflections = value;
            HasChanges = true;
        }
    }

    public bool WaterCaustics
    {
        get => _waterCaustics;
        set
        {
            if (_waterCaustics == value)
            {
                return;
            }

            _waterCaustics = value;
            HasChanges = true;
        }
    }

    public int FogIntensity
    {
        get => _fogIntensity;
        set
        {
            if (_fogIntensity == value)
            {
                return;
            }

            _fogIntensity = value;
            HasChanges = true;
        }
    }

    /// <summary>
    /// Levels -1, 0 and 1 each get their own particle scale in ApplySettings; any other value acts
    /// as full scale.
    /// </summary>
    public int ParticleEffects
    {
        get => _particleEffects;
        set
        {
            if (_particleEffects == value)
            {
                return;
            }

            _particleEffects = value;
            HasChanges = true;
        }
    }

    public int FloorNoise
    {
        get => _floorNoise;
        set
        {
            if (_floorNoise == value)
            {
                return;
            }

            _floorNoise = value;
            HasChanges = true;
        }
    }
    
    public int GrassField
    {
        get => _grassField;
        set
        {
            if (_grassField == value)
            {
                return;
            }

            _grassField = value;
            HasChanges = true;
        }
    }

    public int DirectionalShadowMapResolution
    {
        get => _directionalShadowMapResolution;
        set
        {
            if (_directionalShadowMapResolution == value)
            {
                return;
            }

            _directionalShadowMapResolution = value;
            HasChanges = true;
        }
    }

    public bool AmbientOcclusion
    {
        get => _ambientOcclusion;
        set
        {
            if (_ambientOcclusion == value)
            {
                return;
            }

            _ambientOcclusion = value;
            HasChanges = true;
        }
    }

    public int DepthOfField
    {
        get => _depthOfField;
        set
        {
            if (_depthOfField == value)
            {
                return;
            }

            _depthOfField = value;
            HasChanges = true;
        }
    }

    public int DepthOfFieldStrength
    {
        get => _depthOfFieldStrength;
        set
        {
            if (_depthOfFieldStrength == value)
            {
                return;
            }

            _depthOfFieldStrength = value;
            HasChanges = true;
        }
    }

    public bool ChromaticAberration
    {
        get => _chromaticAberration;
        set
        {
            if (_chromaticAberration == value)
            {
                return;
            }

            _chromaticAberration = value;
            HasChanges = true;
        }
    }

    public bool FilmGrain
    {
        get => _filmGrain;
        set
        {
            if (_filmGrain == value)
            {
                return;
            }

            _filmGrain = value;
            HasChanges = true;
        }
    }

    public bool LensDistortion
    {
        get => _lensDistortion;
        set
        {
            if (_lensDistortion == value)
            {
                return;
            }

            _lensDistortion = value;
            HasChanges = true;
        }
    }

    protected override GraphicsUserSettings CreateDefault()
    {
        GraphicsUserSettings settings = new();

        settings.SetDefault();
        
        return settings;
    }

    protected override void SetDefault()
    {
        base.SetDefault();
        
        // Water and fog defaults are written to fields, and the rest go through setters. A setter
        // raises HasChanges whenever the default differs from the current value, as it does for
        // several of these on a fresh instance whose fields start at zero or false.
        _waterCaustics = true;
        _waterReflections = false;
        _fogIntensity = 2;
        ParticleEffects = 2;
        FloorNoise = 0;
        GrassField = 0;
        DirectionalShadowMapResolution = 1024;
        AmbientOcclusion = true;
        // Defaults to -1, which ApplySettings passes to DofBlurType unchanged.
        DepthOfField = -1;
        DepthOfFieldStrength = 0;
        ChromaticAberration = false;
        FilmGrain = false;
        LensDistortion = false;
    }

    public override GraphicsUserSettings Clone()
    {
        // Copies the backing fields directly, so the setters do not run on the copy.
        // ParticlesScale is left out and is recomputed when the copy is applied.
        return new GraphicsUserSettings
        {
            IsDefault = IsDefault,
            _waterReflections = WaterReflections,
            _waterCaustics = WaterCaustics,
            _fogIntensity = FogIntensity,
            _particleEffects = ParticleEffects,
            _floorNoise = FloorNoise,
            _grassField = GrassField,
            _directionalShadowMapResolution = DirectionalShadowMapResolution,
            _ambientOcclusion = AmbientOcclusion,
            _depthOfField = DepthOfField,
            _depthOfFieldStrength = DepthOfFieldStrength,
            _chromaticAberration = ChromaticAberration,
            _filmGrain = FilmGrain,
            _lensDistortion = LensDistortion
        };
    }

    public override void Load(GraphicsUserSettings settings)
    {
        base.Load(settings);

        // Each value goes through its setter, so only values that differ from the current ones
        // raise HasChanges.
        WaterReflections = settings.WaterReflections;
        WaterCaustics = settings.WaterCaustics;
        FogIntensity = settings.FogIntensity;
        ParticleEffects = settings.ParticleEffects;
        FloorNoise = settings.FloorNoise;
        GrassField = settings.GrassField;
        DirectionalShadowMapResolution = settings.DirectionalShadowMapResolution;
        AmbientOcclusion = settings.AmbientOcclusion;
        DepthOfField = settings.DepthOfField;
        DepthOfFieldStrength = settings.DepthOfFieldStrength;
        ChromaticAberration = settings.ChromaticAberration;
        FilmGrain = settings.FilmGrain;
        LensDistortion = settings.LensDistortion;
    }

    public override void ApplySettings()
    {
        DofBlurType = DepthOfField;
        LensDistortionEnabled = LensDistortion;
        FilmGrainEnabled = FilmGrain;
        ChromaticAberrationEnabled = ChromaticAberration;
        EnableAmbientOcclusion = AmbientOcclusion;

        {
            // Zero selects the milder preset with strength 4, and any other value selects the
            // stronger one with strength 8. The stronger preset has a higher low cut-off (.35
            // against .25), a lower high cut-off (.75 against .8) and a slightly lower low ramp;
            // the high ramp is .69 in both.
            if (DepthOfFieldStrength == 0)
            {
                DofStrength = 4f;
                DofCutOffLow = .25f;
                DofCutOffLowRamp = .76f;
                DofCutOffHigh = .8f;
                DofCutOffHighRamp = .69f;
            }
            else
            {
                DofStrength = 8f;
                DofCutOffLow = .35f;
                DofCutOffLowRamp = .73f;
                DofCutOffHigh = .75f;
                DofCutOffHighRamp = .69f;
            }
        }

        // Maps the particle level to a scale: -1 gives 0, 0 gives 1/9 and 1 gives 1/3. The default
        // 2, or any other value, gives full scale 1.
        ParticlesScale = ParticleEffects switch
        {
            -1 => 0f,
            0 => 0.111111111111f,
            1 => .333333333f,
            _ => 1f
        };
    }
}
