/*
 * Holds the sounds of one map. The constructor turns each object of a Tiled object group into an
 * audio source, reading its event name, volume, pitch, autoplay and global flags from the object's
 * properties. Audio events are created and registered with SoundPlayer as soon as the world is
 * built. Load then applies the reverb setting and starts autoplay sources, Update advances them
 * each frame, and Unload stops them. The music and ambience tracks are only stored here.
 */
using System;
using System.Collections.Generic;
using Calratec.Sound.AudioEvent;
using Calratec.World;
using DorleZa.Shared.Graphics;
using DorleZa.Shared.Helpers;
using DorleZa.Shared.Models;
using DorleZa.Shared.Tiled;
using ImGuiNET;
using Microsoft.Xna.Framework;

namespace Calratec.Sound
{
    public sealed class AudioWorld : IDisposable
    {
        /// <summary>
        /// This flag is static, so the debug-marker toggle applies to every world at once.
        /// </summary>
        public static bool Debugging = false;
        public readonly WorldAudioTrack MusicTrack;
        public readonly WorldAudioTrack AmbienceTrack;
        public readonly WorldAudioReverbLevel AudioReverbLevel;
        public List<AudioSource> AudioSources { get; } = [];

        internal AudioWorld(ObjectGroup objectGroup, WorldAudioTrack musicTrack, WorldAudioTrack ambienceTrack, WorldAudioReverbLevel audioReverbLevel)
        {
            MusicTrack = musicTrack;
            AmbienceTrack = ambienceTrack;

            AudioReverbLevel = audioReverbLevel;
            
            // Without an object group the world keeps its tracks and reverb level but has no
            // sources.
            if (objectGroup is null)
            {
                return;
            }
            
            foreach (var o in objectGroup.Objects)
            {
                AudioSource audioSource;
                var type = o.GetType();
                var autoPlay = o.Properties.GetBool("autoplay", true);
                // Missing properties fall back to defaults: autoplay true, volume and pitch 1,
                // globalsound false, and a default event name.
                var audioEvent = AudioEventFactory.CreateAudioEvent(new AudioEventArgs(o.Properties.GetString("eventname", "test_sound1"),
                    volume: o.Properties.GetFloat("volume", 1), pitch: o.Properties.GetFloat("pitch", 1)),
                    globalSound: o.Properties.GetBool("globalsound", false));

                // This is an exact runtime type check. Only objects whose type is exactly
                // TiledPolygon become polygon sources; every other object becomes a point source
                // at its position.
                if (type == typeof(TiledPolygon))
                {
                    audioSource = new AudioPolygon(audioEvent, o.GetPositionVector(), autoPlay, o.GetPoints());
                }
                else if (type == typeof(TiledEllipse))
                {
                    audioSource = new AudioSource(audioEvent, o.GetPositionVector(), autoPlay);
                }
                else
                {
                    audioSource = new AudioSource(audioEvent, o.GetPositionVector(), autoPlay);
                }

                AudioSources.Add(audioSource);
            }
            
            AudioReverbLevel = audioReverbLevel;
        }
        
        private AudioWorld(List<AudioSource> audioSources)
        {
            // The clone gets the same list instance, so sources added or removed through either
            // world show up in both.
            AudioSources = audioSources;
        }

        public void Update(GameTime gt)
        {
            var dt = (float)gt.ElapsedGameTime.TotalSeconds;
            foreach (var audioSource in AudioSources)
            {
                if (Debugging)
                {
                    // Draws an 8-unit circle at the event's position before this frame's update,
                    // so for polygon sources it shows the previous frame's position.
                    VisualDebug.Circle(audioSource.AudioEvent.GetPosition(),8);
                }
                
                audioSource.Update(dt);
            }
        }

        public void Unload()
        {
            foreach (var audioSource in AudioSources)
            {
                audioSource.Unload();
            }
        }

        public void Load()
        {
            // Reverb is switched on only for Indoor worlds and off for any other level.
            SoundPlayer.SetSfxReverb(AudioReverbLevel == WorldAudioReverbLevel.Indoor);
            
            foreach (var audioSource in AudioSources)
            {
                audioSource.Load();
            }
        }

        public AudioWorld Clone()
        {
            return new AudioWorld(AudioSources);
        }

        public void Dispose()
        {

        }

        internal void CreateImGui()
        {
            ImGui.PushItemWidth(150);
            ImGui.Checkbox("Show debug markers", ref Debugging);
            ImGui.PopItemWidth();
        }
    }
}
