/*
 * Builds the client's visual-effect animation table and weather definitions.
 * SetupVfxSpritesAnimations fills a single list: entries from SetupBloodVfxSpritesAnimations
 * first, then a fixed sequence of hand-written models. Most models after the first two are
 * flash-only; CreateFlashingAnimation generates the accelerating red flash used by
 * "phoenix_revive". SetupClientWeatherData maps weather ids to display names, shared ambience
 * handler instances, ambience event paths or controller factories. All durations below use the
 * same unit as the Duration fields they fill.
 */
using System.IO.Compression;
using System.Runtime.CompilerServices;
using Calratec.Ambience.WeatherAmbienceHandlers;
using Calratec.Entities;
using Calratec.GameModels.Models.Weather;
using Calratec.Particles;
using Calratec.World;
using DorleZa.Shared.Models.VFX;
using Microsoft.Xna.Framework;
using Shared.Data;
using Shared.Ids;
using Shared.World;
using System;
using System.Collections.Generic;
using Calratec.CandideUI.Helpers;
using Calratec.Graphics;
using DorleZa.Shared;
using DorleZa.Shared.Graphics;
using DorleZa.Shared.Models.Particle;
using DorleZa.Shared.Models.Particle.SpawnArea;
using Microsoft.Xna.Framework.Graphics;
using Shared.Aura;
using Shared.Collision;
using Shared.Entity;
using Shared.Models.Auras;

namespace Calratec.Data;

public partial class ClientDataSetup
{
    /// <summary>
    /// Nothing here de-duplicates Ids. Order in the returned list follows insertion order: the
    /// blood animations added by the helper come first, then each model in the order written below.
    /// </summary>
    private static List<VfxSpritesAnimationModel> SetupVfxSpritesAnimations()
    {
        var animationModels = new List<VfxSpritesAnimationModel>();

        // The list is passed in and filled in place, so these entries precede everything added
        // after this call.
        SetupBloodVfxSpritesAnimations(animationModels);

        // A fading hit overlay: five frames of the same cell (Frame 0) at 0.8 scale, one unit
        // each. Only Opacity changes between frames, stepping 1, 0.8, 0.6, 0.4, 0.2, so it fades
        // linearly over five units.
        animationModels.Add(new VfxSpritesAnimationModel()
        {
            Id = "player:on_damage_slash",
            SpriteSheets = [Content.SpriteSheet("media/combat/player_hit")],
            Frames =
            [
                new()
                {
                    // Duration is how long this frame lasts; Sprites lists what is drawn during
                    // it. One sprite per frame here.
                    Duration = 1,
                    Sprites =
                    [
                        new()
                        {
                            // SpriteSheetIndex 0 selects the first and only entry of SpriteSheets;
                            // Frame picks the cell inside that sheet.
                            Angle = 0,
                            Flip = false,
                            Scale = 0.8f,
                            Frame = 0,
                            Is3D = false,
                            IsHorizontalPlane = false,
                            Offset = Vector3.Zero,
                            Opacity = 1,
                            SpriteSheetIndex = 0
                        }
                    ]
                },
                new()
                {
                    Duration = 1,
                    Sprites =
                    [
                        new()
                        {
                            // Identical to the previous frame apart from Opacity 0.8.
                            Angle = 0,
                            Flip = false,
                            Scale = 0.8f,
                            Frame = 0,
                            Is3D = false,
                            IsHorizontalPlane = false,
                            Offset = Vector3.Zero,
                            Opacity = 0.8f,
                            SpriteSheetIndex = 0
                        }
                    ]
                },
                new()
                {
                    Duration = 1,
                    Sprites =
                    [
                        new()
                        {
                            Angle = 0,
                            Flip = false,
                            Scale = 0.8f,
                            Frame = 0,
                            Is3D = false,
                            IsHorizontalPlane = false,
                            Offset = Vector3.Zero,
                            Opacity = 0.6f,
                            SpriteSheetIndex = 0
                        }
                    ]
                },
                new()
                {
                    Duration = 1,
                    Sprites =
                    [
                        new()
                        {
                            Angle = 0,
                            Flip = false,
                            Scale = 0.8f,
                            Frame = 0,
                            Is3D = false,
                            IsHorizontalPlane = false,
                            Offset = Vector3.Zero,
                            Opacity = 0.4f,
                            SpriteSheetIndex = 0
                        }
                    ]
                },
                new()
                {
                    Duration = 1,
                    Sprites =
                    [
                        new()
                        {
                            // Last frame at 0.2 opacity; after its one unit the animation has no
                            // more frames.
                            Angle = 0,
                            Flip = false,
                            Scale = 0.8f,
                            Frame = 0,
                            Is3D = false,
                            IsHorizontalPlane = false,
                            Offset = Vector3.Zero,
                            Opacity = 0.2f,
                            SpriteSheetIndex = 0
                        }
                    ]
                }
            ]
        });
        
        // Plays six cells of one sheet, two units each, for twelve units in total. The two 80
        // arguments are passed to Content.SpriteSheet along with the path.
        animationModels.Add(new VfxSpritesAnimationModel()
        {
            Id = "hit:physical",
            SpriteSheets = [Content.SpriteSheet("media/combat/attack_effect", 80, 80)],
            Frames =
            [
                new()
                {
                    // Every frame of this animation uses Duration 2, so changing the speed means
                    // editing all six.
                    Duration = 2,
                    Sprites =
                    [
                        new()
                        {
                            Angle = 0,
                            Flip = false,
                            Scale = 1,
                            Frame = 0,
                            Is3D = false,
                            IsHorizontalPlane = false,
                            Offset = Vector3.Zero,
                            Opacity = 1,
                            SpriteSheetIndex = 0
                        }
                    ]
                },
                new()
                {
                    Duration = 2,
                    Sprites =
                    [
                        new()
                        {
                            // Frame advances by 4 per animation frame (0, 4, 8, 12, 16, 20), so
                            // only every fourth cell of the sheet is shown.
                            Angle = 0,
                            Flip = false,
                            Scale = 1,
                            Frame = 4,
                            Is3D = false,
                            IsHorizontalPlane = false,
                            Offset = Vector3.Zero,
                            Opacity = 1,
                            SpriteSheetIndex = 0
                        }
                    ]
                },
                new()
                {
                    Duration = 2,
                    Sprites =
                    [
                        new()
                        {
                            Angle = 0,
                            Flip = false,
                            Scale = 1,
                            Frame = 8,
                            Is3D = false,
                            IsHorizontalPlane = false,
                            Offset = Vector3.Zero,
                            Opacity = 1,
                            SpriteSheetIndex = 0
                        }
                    ]
                },
                new()
                {
                    Duration = 2,
                    Sprites =
                    [
                        new()
                        {
                            Angle = 0,
                            Flip = false,
                            Scale = 1,
                            Frame = 12,
                            Is3D = false,
                            IsHorizontalPlane = false,
                            Offset = Vector3.Zero,
                            Opacity = 1,
                            SpriteSheetIndex = 0
                        }
                    ]
                },
                new()
                {
                    Duration = 2,
                    Sprites =
                    [
                        new()
                        {
                            Angle = 0,
                            Flip = false,
                            Scale = 1,
                            Frame = 16,
                            Is3D = false,
                            IsHorizontalPlane = false,
                            Offset = Vector3.Zero,
                            Opacity = 1,
                            SpriteSheetIndex = 0
                        }
                    ]
                },
                new()
                {
                    Duration = 2,
                    Sprites =
                    [
                        new()
                        {
                            // Frame 20 is the highest cell index used; the sheet must contain at
                            // least 21 cells for this to resolve.
                            Angle = 0,
                            Flip = false,
                            Scale = 1,
                            Frame = 20,
                            Is3D = false,
                            IsHorizontalPlane = false,
                            Offset = Vector3.Zero,
                            Opacity = 1,
                            SpriteSheetIndex = 0
                        }
                    ]
                }
            ]
        });
        
        // No SpriteSheets are set, so this model is only a tint. One frame holds a grey, 0.6-alpha
        // flash for 180 units.
        animationModels.Add(new VfxSpritesAnimationModel
        {
            Id = "stealth",
            Frames =
            [
                new()
                {
                    // NoFading is set and the flash Duration matches the frame Duration, so the
                    // tint stays constant for the whole frame.
                    Flash = new()
                    {
                        Color = new (0.2f, 0.2f, 0.2f, 0.6f),
                        Duration = 180,
                        NoFading = true
                    },
                    Duration = 180
                }
            ]
        });
        
        // A single red flash at 0.8 alpha. The flash is given 16 units while its frame lasts 1;
        // the two durations are set independently.
        animationModels.Add(new VfxSpritesAnimationModel
        {
            Id = "damaged",
            Frames =
            [
                new()
                {
                    // NoFading is not set here, unlike the stealth and death flashes.
                    Flash = new()
                    {
                        Color = new(1,0,0, 0.8f),
                        Duration = 16
                    },
                    Duration = 1,
                }
            ],
        });
        
        // timeScale 2 doubles every generated duration, and flashCount 20 gives 20 on/off pairs,
        // so 40 frames.
        animationModels.Add(CreateFlashingAnimation("phoenix_revive", 2f, 20));
       
        // Same shape as "damaged" but with an opaque white flash.
        animationModels.Add(new VfxSpritesAnimationModel()
        {
            Id = "buffed",
            Frames =
            [
                new()
                {
                    Flash = new()
                    {
                        Color = new (1,1,1,1),
                        Duration = 16
                    },
                    Duration = 1,
                }
            ]
        });
        
        // Alternates transparent and opaque white flashes while the pairs get shorter. Frame
        // durations per pair are 12+24, 12+24, 6+12, then 3+6 four times, for 126 units in total.
        animationModels.Add(new VfxSpritesAnimationModel
        {
            Id = "fuse",
            Frames =
            [
                new VfxSpritesAnimationFrame
                {
                    // Alpha 0 makes this flash invisible, so it acts as the off gap before the
                    // following opaque frame.
                    Flash = new()
                    {
                        Color = new(1,1,1,0f),
                        Duration = 3
                    },
                    Duration = 12,
                },
                new VfxSpritesAnimationFrame
                {
                    Flash = new()
                    {
                        Color = new(1,1,1,1f),
                        Duration = 6
                    },
                    Duration = 24,
                },  
                new VfxSpritesAnimationFrame
                {
                    Flash = new()
                    {
                        Color = new(1,1,1,0f),
                        Duration = 3
                    },
                    Duration = 12,
                },
                new VfxSpritesAnimationFrame
                {
                    Flash = new()
                    {
                        Color = new(1,1,1,1f),
                        Duration = 6
                    },
                    Duration = 24,
                },  
                new VfxSpritesAnimationFrame
                {
                    Flash = new()
                    {
                        Color = new(1,1,1,0f),
                        Duration = 3
                    },
                    Duration = 6,
                },
                new VfxSpritesAnimationFrame
                {
                    Flash = new()
                    {
                        Color = new(1,1,1,1f),
                        Duration = 6
                    },
                    Duration = 12,
                },  
                new VfxSpritesAnimationFrame
                {
                    Flash = new()
                    {
                        Color = new(1,1,1,0f),
                        Duration = 3
                    },
                    Duration = 3,
                },
                new VfxSpritesAnimationFrame
                {
                    Flash = new()
                    {
                        Color = new(1,1,1,1f),
                        Duration = 6
                    },
                    Duration = 6,
                },  
                new VfxSpritesAnimationFrame
                {
                    Flash = new()
                    {
                        Color = new(1,1,1,0f),
                        Duration = 3
                    },
                    Duration = 3,
                },
                new VfxSpritesAnimationFrame
                {
                    Flash = new()
                    {
                        Color = new(1,1,1,1f),
                        Duration = 6
                    },
                    Duration = 6,
                },  
                new VfxSpritesAnimationFrame
                {
                    Flash = new()
                    {
                        Color = new(1,1,1,0f),
                        Duration = 3
                    },
                    Duration = 3,
                },
                new VfxSpritesAnimationFrame
                {
                    Flash = new()
                    {
                        Color = new(1,1,1,1f),
                        Duration = 6
                    },
                    Duration = 6,
                }, 
                new VfxSpritesAnimationFrame
                {
                    Flash = new()
                    {
                        Color = new(1,1,1,0f),
                        Duration = 3
                    },
                    Duration = 3,
                },
                new VfxSpritesAnimationFrame
                {
                    Flash = new()
                    {
                        Color = new(1,1,1,1f),
                        Duration = 6
                    },
                    Duration = 6,
                }, 
            ]
        });
        
        // Ten held flashes cycling red, white, black. The first red lasts 9 units and the other
        // nine last 3 each, for 36 units in total.
        animationModels.Add(new VfxSpritesAnimationModel
        {
            Id = "death",
            Frames =
            [
                new()
                {
                    // Each flash Duration equals its frame Duration and NoFading is set, so
                    // colours switch hard instead of blending.
                    Flash = new()
                    {
                        Color = new (1,0,0,1),
                        Duration = 9,
                        NoFading = true,
                    },
                    Duration = 9,
                },
                new()
                {
                    Flash = new()
                    {
                        Color = new (1,1,1,1),
                        Duration = 3,
                        NoFading = true,
                    },
                    Duration = 3,
                },
                new()
                {
                    Flash = new()
                    {
                        Color = new (0,0,0,1),
                        Duration = 3,
                        NoFading = true,
                    },
                    Duration = 3,
                },
                new()
                {
                    Flash = new()
                    {
                        Color = new (1,0,0,1),
                        Duration = 3,
                        NoFading = true,
                    },
                    Duration = 3,
                },
                new()
                {
                    Flash = new()
                    {
                        Color = new (1,1,1,1),
                        Duration = 3,
                        NoFading = true,
                    },
                    Duration = 3,
                },
                new()
                {
                    Flash = new()
                    {
                        Color = new (0,0,0,1),
                        Duration = 3,
                        NoFading = true,
                    },
                    Duration = 3,
                },
                new()
                {
                    Flash = new()
                    {
                        Color = new (1,0,0,1),
                        Duration = 3,
                        NoFading = true,
                    },
                    Duration = 3,
                },
                new()
                {
                    Flash = new()
                    {
                        Color = new (1,1,1,1),
                        Duration = 3,
                        NoFading = true,
                    },
                    Duration = 3,
                },
                new()
                {
                    Flash = new()
                    {
                        Color = new (0,0,0,1),
                        Duration = 3,
                        NoFading = true,
                    },
                    Duration = 3,
                },
                new()
                {
                    Flash = new()
                    {
                        Color = new (1,0,0,1),
                        Duration = 3,
                        NoFading = true,
                    },
                    Duration = 3,
                }
            ],
        });
        
        // An orange-tinted flash held for 9 units, then a red 0.8-alpha flash that is allowed to
        // fade (NoFading false) over 10 units.
        animationModels.Add(new VfxSpritesAnimationModel
        {
            Id = "crit",
            Frames =
            [
                new()
                {
                    Flash = new()
                    {
                        Color = new (1,0.45f,0.15f,0.6f),
                        Duration = 9,
                        NoFading = true,
                    },
                    Duration = 9,
                },
                new()
                {
                    Flash = new()
                    {
                        Color = new (1,0,0,0.8f),
                        Duration = 10,
                        NoFading = false,
                    },
                    Duration = 10,
                }
            ],
        });
        
        // A 0.6-alpha yellow flash given 8 units on a one-unit frame.
        animationModels.Add(new VfxSpritesAnimationModel
        {
            Id = "zombie_attack_warning",
            Frames =
            [
                new()
                {
                    // The colour is (1, 1, 0) with 0.6 alpha; no NoFading flag is set.
                    Flash = new()
                    {
                        Color = new (1,1,0,0.6f),
                        Duration = 8,
                    },
                    Duration = 1,
                }
            ],
        });

        // The caller receives the blood animations followed by every model above.
        return animationModels;
    }

    /// <summary>
    /// Returns a flash-only model with 2 × flashCount frames. Durations move from startDuration
    /// toward endDuration along an ease-out curve shaped by rampPower, so the flashes speed up
    /// sharply at first and then level off. Every duration is then multiplied by timeScale.
    /// </summary>
    public static VfxSpritesAnimationModel CreateFlashingAnimation(string animationName, float timeScale = 1f, 
        int flashCount = 12, float rampPower = 3f, int startDuration = 24, int endDuration = 2)
    {
        // This list is collected here and converted to an array for the model at the end.
        var frames = new List<VfxSpritesAnimationFrame>();

        // Each pass adds two frames. The first is a red flash at alpha 0, which is invisible, with
        // half the flash's duration (at least 1). The second is a red flash at the ramped alpha
        // for the full duration.
        for (int i = 0; i < flashCount; i++)
        {
            // t runs from 0 at the first flash to 1 at the last. For example, flashCount 12 and i
            // = 6 give t = 6/11 ≈ 0.545.
            float t = (float)i / (flashCount - 1);
            // Ease-out: with rampPower 3 and t ≈ 0.545, eased = 1 − 0.455³ ≈ 0.906. Lerp(24, 2,
            // 0.906) ≈ 4.07 truncates to 4, and alpha becomes 0.5 + 0.5 × 0.906 ≈ 0.95.
            float eased = 1f - MathF.Pow(1f - t, rampPower);
        
            // Nonlinear timing curve
            int currentDuration = (int)MathHelper.Lerp(startDuration, endDuration, eased);
            // Scaling comes after the first int truncation. A duration of 4 with timeScale 2
            // becomes 8; with timeScale 0.1 it truncates to 0 and is raised to 1, so no frame has
            // zero length.
            currentDuration = Math.Max(1, (int)(currentDuration * timeScale)); // prevent 0 frame flashes
        
            // Increasing alpha
            var alpha = MathHelper.Lerp(0.5f, 1f, eased);

            // On flash
            frames.Add(new VfxSpritesAnimationFrame()
            {
                Flash = new VfxFlashModel()
                {
                    Color = new Vector4(1f, 0f, 0f, 0f),
                    Duration = Math.Max(1, currentDuration / 2)
                },
                Duration = currentDuration
            });

            // Reveal
            frames.Add(new VfxSpritesAnimationFrame()
            {
                Flash = new VfxFlashModel()
                {
                    Color = new Vector4(1f, 0f, 0f, alpha),
                    Duration = currentDuration
                },
                Duration = currentDuration
            });
        }

        // Id is the caller's name and no SpriteSheets are set, so the generated model only tints.
        return new VfxSpritesAnimationModel()
        {
            Id = animationName,
            Frames = frames.ToArray()
        };
    }
    
    /// <summary>
    /// Builds a new list on each call. Ambience handlers are shared Instance singletons.
    /// CreateController is a lambda, so each invocation constructs a new fog or owl-shadow
    /// controller instead of sharing one.
    /// </summary>
    public static List<ClientWeatherData> SetupClientWeatherData() =>
    [
        new()
        {
            // "normal" sets only an id and a name, with no handler, ambience event or controller.
            WeatherId = "normal",
            Name = "Clear skies"
        },
        new()
        {
            WeatherId = "rainy",
            Name = "Rain",
            AmbienceHandler = RainyWeatherAmbienceHandler.Instance,
            AmbienceEvent = "event:/biomes/weather/rain"
        },
        new()
        {
            WeatherId = "thunder",
            Name = "Thunderstorm",
            AmbienceHandler = ThunderWeatherAmbienceHandler.Instance,
            AmbienceEvent = "event:/biomes/weather/storm"
        },
        new()
        {
            WeatherId = "fog",
            Name = "Fog",
            CreateController = () => new FogWeatherController()
        },
        new() 
        {
            WeatherId = "owl_shadow",
            CreateController = () => new OwlShadowWeatherController()
        }
    ];

    /// <summary>
    /// The field is readonly, so the reference cannot be reassigned, but list contents can still
    /// change. It is an instance field, unlike the static setup methods above, and starts empty.
    /// </summary>
    public readonly List<JobDisplayData> JobDisplayData = new List<JobDisplayData>();
}
