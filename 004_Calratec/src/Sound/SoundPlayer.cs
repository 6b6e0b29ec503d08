/*
 * Wraps an FMOD Studio system in static state. Initialize creates and configures the system, loads
 * the master strings and master banks, and sets the default ambience volume; UnloadAndRelease
 * unloads tracked audio events, clears caches and releases the system, after which Initialize can
 * run again. Bus volume, mute and pause are read or set either by a SoundGroup, which maps to a
 * fixed bus path, or by any bus path. One-shot playback looks up event descriptions in
 * EventDescriptionCache, creates an instance, applies parameters and 3D attributes, then starts
 * and releases it, reporting FMOD failures through Print. Update moves the listener each frame,
 * ticks FMOD and unloads audio events whose owning entity has left the game state.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using System.IO;
using System.Runtime.InteropServices;
using System.Collections;
using FMOD;
using FMOD.Studio;
using Calratec.Sound.AudioEvent;
using Calratec.Toolkit;
using Bank = FMOD.Studio.Bank;
using System.Collections.Concurrent;
using DorleZa.Shared.Helpers;
using Calratec.Graphics;
using Shared.Entity;

namespace Calratec.Sound
{
    public static class SoundPlayer
    {
        /// <summary>
        /// Port that FMOD's core system uses for profiler and Live Update connections, applied
        /// through the core advanced settings in Initialize.
        /// </summary>
        private const ushort FmodLiveUpdatePort = 9267;
    
        /// <summary>
        /// Scale from game units to FMOD units for the listener: in Update, a listener at x 320
        /// becomes 20.
        /// </summary>
        public const float DistanceFactor = 1/16f;
        
        public enum SoundGroup
        {
            Master,
            Music,
            SoundEffects,
            Ambience
        }

        /// <summary>
        /// Used only on Windows, in Initialize, to load the native FMOD libraries by full path
        /// before they are first called.
        /// </summary>
        [DllImport("kernel32.dll", CharSet = CharSet.Unicode)]
        public static extern IntPtr LoadLibrary(string dllToLoad);

        /// <summary>
        /// Directory holding the .bank files, set in Initialize from the content root.
        /// </summary>
        private static string _bankPath = null;
        /// <summary>
        /// Listener position in unscaled game units, unlike the scaled copy inside
        /// _listenerAttributes.
        /// </summary>
        public static Vector2 ListenerPosition;
        private static readonly List<Bank> Banks = new();
        /// <summary>
        /// Every registered audio event, so that UnloadAndRelease can unload all of them.
        /// </summary>
        internal static readonly HashSet<AudioEvent.AudioEvent> AudioEvents = new();
        /// <summary>
        /// Maps an audio event to the Id of its owning entity; Update unloads the event once that
        /// Id is no longer among the game state's entities.
        /// </summary>
        private static readonly Dictionary<AudioEvent.AudioEvent, Guid> EntityTrackedAudioEvents = new();

        private static ATTRIBUTES_3D _listenerAttributes;
        /// <summary>
        /// One shared attribute set is reused for every 3D one-shot, and its position is
        /// overwritten before each play.
        /// </summary>
        private static ATTRIBUTES_3D _eventAttributes; 
        
        internal static bool Initialized;

        internal static FMOD.Studio.System StudioSystem;

        public static bool VisualSound = false;

        public static void Print(string msg)
        {
            if (SoundImGuiTestSuite.FmodDebugEnabled) {
                SoundImGuiTestSuite.ErrorList.Add(msg);
            }
        }

        /// <summary>
        /// True only while UnloadAndRelease is unloading events and releasing the studio system.
        /// </summary>
        public static bool IsUnloadingSounds = false;
        
        public static void UnloadAndRelease() 
        {
            if (!Initialized) {
                return;
            }
            
            // Cleared first so that a later Initialize call can run again after this release.
            Initialized = false;
            
            if (IsUnloadingSounds) {
                return;
            }
            
            IsUnloadingSounds = true;

            foreach (var audioEvent in AudioEvents) 
            {
                audioEvent.Unload();
            }
            AudioEvents.Clear();
            EntityTrackedAudioEvents.Clear();
            
            // Cleared before the release so that no description from the released system is handed
            // out again.
            EventDescriptionCache.Clear();

            
            // Destroy studio stuff
            StudioSystem.release();

            IsUnloadingSounds = false;
        }

        /// <summary>
        /// Maps a SoundGroup to its bus path; Master and any unlisted value use the root bus
        /// "bus:/".
        /// </summary>
        private static Bus GetBus(SoundGroup group) 
        {
            switch (group)
            {
                case SoundGroup.Music: {
                    StudioSystem.getBus("bus:/Audio premaster/music", out var musicBus);
                    return musicBus;
                }
                case SoundGroup.SoundEffects: {
                    StudioSystem.getBus("bus:/Audio premaster/sound effects", out var soundEffectsBus);
                    return soundEffectsBus;
                }
                case SoundGroup.Ambience: {
                    StudioSystem.getBus("bus:/Audio premaster/ambience", out var ambienceBus);
                    return ambienceBus;
                }
                case SoundGroup.Master:
                default: {
                    StudioSystem.getBus("bus:/", out var masterBus);
                    return masterBus;
                }
            }
        }
        
        public static float GetVolume(SoundGroup group) 
        {
            GetBus(group).getVolume(out var volume);
            return volume;
        }
        
        public static bool GetMute(SoundGroup group) 
        {
            GetBus(group).getMute(out var mute);
            return mute;
        }

        public static void SetVolume(SoundGroup group, float volume) 
        {
            // The update call applies the change at once. The string-path setters below leave it
            // to the next FMOD update, such as the one in Update.
            GetBus(group).setVolume(volume);
            StudioSystem.update();
        }

        public static void SetMute(SoundGroup group, bool mute) 
        {
            GetBus(group).setMute(mute);
            StudioSystem.update();
        }
        
        public static bool GetPaused(SoundGroup group) 
        {
            GetBus(group).getPaused(out bool paused);
            return paused;
        }
        
        public static void SetPaused(SoundGroup group, bool paused) 
        {
            GetBus(group).setPaused(paused);
            StudioSystem.update();
        }
        
        public static float GetVolume(string busPath) 
        {
            StudioSystem.getBus(busPath, out var bus);
            bus.getVolume(out var volume);
            return volume;
        }
        
        public static bool GetMute(string busPath) 
        {
            StudioSystem.getBus(busPath, out var bus);
            bus.getMute(out bool mute);
            return mute;
        }

        public static void SetVolume(string busPath, float volume) 
        {
            StudioSystem.getBus(busPath, out var bus);
            bus.setVolume(volume);
        }

        public static void SetMute(string busPath, bool mute) 
        {
            StudioSystem.getBus(busPath, out var bus);
            bus.setMute(mute);
        }
        
        public static bool GetPaused(string busPath) 
        {
            StudioSystem.getBus(busPath, out var bus);
            bus.getPaused(out var paused);
            
            return paused;
        }
        
        public static void SetPaused(string busPath, bool paused) 
        {
            StudioSystem.getBus(busPath, out var bus);
            bus.setPaused(paused);
        }
        
        /// <summary>
        /// Turns an FMOD result into control flow. OK passes, and a missing event only logs a
        /// warning and returns, so callers must still check handles with isValid. Every other code
        /// throws an FMODException carrying the result.
        /// </summary>
        internal static void Errcheck(FMOD.RESULT r) 
        {
            switch (r) {
                case RESULT.OK: {
                    return;
                }
                case RESULT.ERR_EVENT_NOTFOUND: {
                    WarningHelper.Warning($"FMOD_ERR_EVENT_NOTFOUND - {Error.String(r)}");
                    return;
                }
                default: {
                    throw new FMODException($"FMOD.RESULT was {r} - {Error.String(r)}", r);
                }
            }
        }

        public static void Initialize() 
        {
            // Repeat calls do nothing until UnloadAndRelease clears this flag.
            if (Initialized) {
                return;
            }
            Initialized = true;
            
            _bankPath = Globals.ContentManager.RootDirectory + "/fmod_banks/Desktop/";

            // Load necessities for interacting with FMOD STUDIO (Windows' loader; elsewhere there is
            // no kernel32, and the libraries are found by name).
            if (OperatingSystem.IsWindows())
            {
                // These paths resolve against the current working directory.
                LoadLibrary(Path.GetFullPath("FMOD\\64\\fmod.dll"));
                LoadLibrary(Path.GetFullPath("FMOD\\64\\fmodstudio.dll"));
            }

            // Listener and event both start at the origin, at rest, facing negative y with z up;
            // FMOD needs forward and up to be unit length and perpendicular.
            _listenerAttributes.position.x = _listenerAttributes.position.y = _listenerAttributes.position.z = 0;
            _listenerAttributes.velocity.x = _listenerAttributes.velocity.y = _listenerAttributes.velocity.z = 0;

            _eventAttributes.position.x = _eventAttributes.position.y = _eventAttributes.position.z = 0;
            _eventAttributes.velocity.x = _eventAttributes.velocity.y = _eventAttributes.velocity.z = 0;

            _listenerAttributes.forward.x = 0;
            _listenerAttributes.forward.y = -1;
            _listenerAttributes.forward.z = 0;
            _listenerAttributes.up.x = 0;
            _listenerAttributes.up.y = 0;
            _listenerAttributes.up.z = 1;

            _eventAttributes.forward.x = 0;
            _eventAttributes.forward.y = -1;
            _eventAttributes.forward.z = 0;
            _eventAttributes.up.x = 0;
            _eventAttributes.up.y = 0;
            _eventAttributes.up.z = 1;

            Errcheck(FMOD.Studio.System.create(out StudioSystem));

            var studioAdvancedSettings = new FMOD.Studio.ADVANCEDSETTINGS();
            // FMOD requires cbsize to equal the struct size; the zeroed fields ask for FMOD's
            // default sizes and update period.
            studioAdvancedSettings.cbsize = Marshal.SizeOf(studioAdvancedSettings);
            studioAdvancedSettings.commandqueuesize = 0;
            studioAdvancedSettings.handleinitialsize = 0;
            studioAdvancedSettings.studioupdateperiod = 0;
            studioAdvancedSettings.idlesampledatapoolsize = 0;

            Errcheck(StudioSystem.setAdvancedSettings(studioAdvancedSettings));

            StudioSystem.getCoreSystem(out var coreSystem);
            var coreAdvancedSettings = new FMOD.ADVANCEDSETTINGS
            {
                profilePort = FmodLiveUpdatePort
            };
            Errcheck(coreSystem.setAdvancedSettings(ref coreAdvancedSettings));

            var initFlags = FMOD.Studio.INITFLAGS.NORMAL;
            // Live Update is enabled only when the game setting asks for it.
            if (Globals.FmodLiveUpdate) {
                initFlags |= FMOD.Studio.INITFLAGS.LIVEUPDATE;
            }

            // Initialize the STUDIO system.                                         
            Errcheck(StudioSystem.initialize(1024, initFlags, FMOD.INITFLAGS.NORMAL, IntPtr.Zero));

            // The strings bank is loaded first because it holds the path-to-ID table that lookups
            // by event and bus path rely on.
            LoadBank("Master Bank.strings");
            LoadBank("Master bank");

            // Ambience starts at 60% volume after every initialization, including each bank
            // reload.
            SetVolume(SoundGroup.Ambience, 0.6f);
        }

        private static void LoadBank(string bankname) 
        {
            // The file name is the bank name plus ".bank" under _bankPath, and a load failure
            // throws through Errcheck.
            Errcheck(StudioSystem.loadBankFile(_bankPath + bankname + ".bank", FMOD.Studio.LOAD_BANK_FLAGS.NORMAL, out Bank loadedBank));
            Banks.Add(loadedBank);
        }

        public static void Play3DEventOneShot(string eventname, Vector3 sourceRegularPosition, float volume = 1, float pitch = 1) 
        {
            Play3DEventOneShot(eventname, sourceRegularPosition, null, 0, volume, pitch);
        }

        public static void Play3DEventWithParameterOneShot(string eventname, Vector3 sourceRegularPosition, string parameterName, float parameterValue, float volume = 1, float pitch = 1) 
        {
            Play3DEventOneShot(eventname, sourceRegularPosition, parameterName, parameterValue, volume, pitch);
        }

        /// <summary>
        /// Shared body of both public 3D one-shot methods; a null parameterName skips setting a
        /// parameter.
        /// </summary>
        private static void Play3DEventOneShot(string eventName, Vector3 sourceRegularPosition, string parameterName, float parameterValue, float volume = 1, float pitch = 1) 
        {
            // A zero or negative volume logs a warning and plays nothing.
            if (volume <= 0) {
                DorleZa.Shared.Helpers.WarningHelper.Warning($"SoundPlayer: Tried to play a sound with volume set to 0. EventName: '{eventName}'");
                return;
            }
            
            try {
                // The game position is converted to FMOD space and stored in the shared
                // _eventAttributes before the instance reads it.
                var @event = sourceRegularPosition.ToFmodScreenSpace();

                _eventAttributes.position = @event;

                var evt = EventDescriptionCache.GetValidated(eventName);
                // An invalid description or instance is skipped without error, and nothing plays.
                if (evt.isValid()) {
                    Errcheck(evt.createInstance(out var instance));
                    if (instance.isValid()) {
                        if (parameterName != null) {
                            Errcheck(instance.setParameterByName(parameterName, parameterValue));
                        }

                        Errcheck(instance.set3DAttributes(_eventAttributes));
                        Errcheck(instance.setVolume(volume));
                        Errcheck(instance.setPitch(pitch));
                        
                        Errcheck(instance.start());
                        // Releasing right after start is the usual FMOD one-shot pattern: the
                        // instance plays to its end and then frees itself.
                        Errcheck(instance.release());
                    }
                }
            } catch (FMODException e) {
                // Failures go to the debug panel through Print, with the full exception and the
                // current stack trace.
                Print("[SoundPlayer] Failed playing 3D audio");
                Print($"EventName: {eventName}");
                Print($"Info: {e}");
                Print($"Stack trace: {Environment.StackTrace}");
                
                if (VisualSound) {
                    FloatingTextSystem.AddNewFloatText(eventName, sourceRegularPosition.ToScreenSpace(), Color.Red, eventName);
                }
            }

            if (VisualSound) {
                FloatingTextSystem.AddNewFloatText(eventName, sourceRegularPosition.ToScreenSpace(), Color.White, eventName);   
            }
        }

        /// <summary>
        /// Plays a non-positional event. If the event is 3D, it gets the listener's attributes, so
        /// it is heard from the listener's own position.
        /// </summary>
        public static void PlayEventOneShot(string eventName, float volume = 1, float pitch = 1) 
        {
            if (volume <= 0) {
                DorleZa.Shared.Helpers.WarningHelper.Warning($"SoundPlayer: Tried to play a sound with volume set to 0. EventName: '{eventName}'");
                return;
            }
            
            try {
                var evt = EventDescriptionCache.GetValidated(eventName);
                Errcheck(evt.createInstance(out var instance));
                bool valid = instance.isValid();

                /* Retrieves the 3D flag for the studio event. */
                Errcheck(evt.is3D(out bool is3D));
                if (is3D) {
                    Errcheck(instance.set3DAttributes(_listenerAttributes));
                }

                Errcheck(instance.setVolume(volume));
                Errcheck(instance.setPitch(pitch));
                Errcheck(instance.start());
                Errcheck(instance.release());
            } catch (FMODException e) {
                Print("[SoundPlayer] Failed playing audio");
                Print($"EventName: {eventName}");
                Print($"Info: {e}");
                Print($"Stack trace: {Environment.StackTrace}");
                
                if (VisualSound)  {
                    FloatingTextSystem.AddNewFloatText(eventName, Globals.Game.Player.Position.ToScreenSpace(), Color.Red, eventName);
                }
                // Returning here keeps the white label for successful plays only; failures get the
                // red one.
                return;
            }

            if (VisualSound) {
                FloatingTextSystem.AddNewFloatText(eventName, Globals.Game.Player.Position.ToScreenSpace(), Color.White, eventName);
            }
        }

        /// <summary>
        /// Unlike the one-shots, this returns the instance unstarted and unreleased, so the caller
        /// owns it and must start and release it.
        /// </summary>
        internal static EventInstance CreateEventInstance(string eventName) 
        {
            var evt = EventDescriptionCache.GetValidated(eventName);
            Errcheck(evt.createInstance(out var instance));
            if (!instance.isValid()) {
                throw new InvalidOperationException("Event instance is invalid");
            }
            return instance;
        }

        /// <summary>
        /// Call once per frame with the listener's game position. Example: (320, 160, any z) places
        /// the FMOD listener at (20, 10, 0); zPos is not used.
        /// </summary>
        public static void Update(float xPos, float yPos, float zPos) 
        {
            _listenerAttributes.position.x = xPos * DistanceFactor;
            _listenerAttributes.position.y = yPos * DistanceFactor;
            _listenerAttributes.position.z = 0;

            ListenerPosition.X = xPos;
            ListenerPosition.Y = yPos;
            
            StudioSystem.setListenerAttributes(0, _listenerAttributes);
            // This update also applies bus changes made through the string-path setters.
            StudioSystem.update();

            foreach (var (audioEvent, guid) in EntityTrackedAudioEvents) 
            {
                // Events whose entity is gone from the game state are unloaded and no longer
                // tracked.
                if (!GameModels.GameState.Entities.ContainsKey(guid)) {
                    audioEvent.Unload();
                    EntityTrackedAudioEvents.Remove(audioEvent);
                }
            }
        }

        public static void StopAllEvents() 
        {
            Errcheck(StudioSystem.getBus("bus:/", out var masterBus));
            // Every event under the root bus stops, fading out where the event allows it.
            Errcheck(masterBus.stopAllEvents(STOP_MODE.ALLOWFADEOUT));
        }

        public static void SetSfxReverb(bool turnOn) 
        {
            // Both setters write a global parameter as 1 for true and 0 for false.
            Errcheck(StudioSystem.setParameterByName("parameter:/IsInDungeon", turnOn ? 1f : 0f));
        }
        
        public static void SetIsIndoors(bool isIndoors) 
        {
            Errcheck(StudioSystem.setParameterByName("parameter:/is_indoors", isIndoors ? 1f : 0f));
        }

        /// <summary>
        /// Registers the event so that UnloadAndRelease unloads it; with an owner, Update also
        /// unloads it once that entity disappears.
        /// </summary>
        public static void AddNewAudioEvent(AudioEvent.AudioEvent audioEvent, EntityWrapper ownerEntity = null) 
        {
            AudioEvents.Add(audioEvent);

            if (ownerEntity != null) {
                ConnectAudioEventToEntity(audioEvent, ownerEntity);
            }
        }

        public static void ConnectAudioEventToEntity(AudioEvent.AudioEvent audioEvent, EntityWrapper entity) 
        {
            var entityId = entity.Id;

            // Indexer assignment replaces any earlier owner, so an event is tracked against at
            // most one entity.
            EntityTrackedAudioEvents[audioEvent] = entityId;
        }

        /// <summary>
        /// Removes the event from both collections; removing an event that is absent does nothing.
        /// </summary>
        public static void AudioEventUnloaded(AudioEvent.AudioEvent audioEvent) 
        {
            AudioEvents.Remove(audioEvent);

            EntityTrackedAudioEvents.Remove(audioEvent);
        }
    }
}
