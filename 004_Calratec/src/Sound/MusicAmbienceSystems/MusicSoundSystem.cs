/*
 * Applies MusicSoundState's per-frame choice to one FadingAudioEventsHandler: a hold request
 * changes nothing, an empty name fades the current track out, the current event's name only
 * refreshes its FMOD parameter, and any other name switches tracks. Fades advance every frame
 * regardless. SetBossMusicFMODParameter sends a parameter straight to whatever track is current,
 * and a debug ImGui panel shows the current and fading tracks.
 */
using Calratec.Sound.AudioEvent;
using FontStashSharp;
using ImGuiNET;
using Microsoft.Xna.Framework;

namespace Calratec.Sound.MusicAmbienceSystems;

public static class MusicSoundSystem
{
    private static readonly FadingAudioEventsHandler AudioEventsHandler = new();

    public static void StopAll()
    {
        AudioEventsHandler.StopAll();
    }
    
    public static void SyncFullGameState()
    {
        // Stops the handler's tracks, then clears the state's timers, choices and override.
        StopAll();
        MusicSoundState.SyncFullGameState();
    }
    
    public static void Update(GameTime gameTime)
    {
        // dt is passed in seconds, which MusicSoundState subtracts from its timers.
        var fadingTrackArgs = MusicSoundState.GetTrackArgs((float)gameTime.ElapsedGameTime.TotalSeconds);

        if (fadingTrackArgs.KeepPlayingPrevious == false)
        {
            if (string.IsNullOrEmpty(fadingTrackArgs.EventName))
            {
                AudioEventsHandler.FadeOutCurrentTrack();
            }
            else
            {
                // The same boss event with a new Transition value lands here, changing the
                // parameter without restarting the music.
                if (AudioEventsHandler.CurrentTrack?.AudioEvent.EventName == fadingTrackArgs.EventName)
                {
                    if (fadingTrackArgs.Parameter.HasValue)
                    {
                        AudioEventsHandler.CurrentTrack?.AudioEvent.SetFmodParameter(fadingTrackArgs.Parameter.Value);
                    }
                }
                else
                {
                    AudioEventsHandler.SetTrack(fadingTrackArgs);
                }
            }
        }

        AudioEventsHandler.Update(gameTime.ElapsedGameTime.TotalSeconds);
    }
    
    public static void SetBossMusicFMODParameter(FmodParameter parameter)
    {
        // Does nothing when no track is current; otherwise the parameter applies to whatever track
        // is current, boss music or not.
        AudioEventsHandler.CurrentTrack?.AudioEvent.SetFmodParameter(parameter);
    }

    public static void CreateImGui()
    {
        ImGui.Text("Current track");
        if (AudioEventsHandler.CurrentTrack == null!)
        {
            ImGui.Text("-");
        }
        else
        {
            var track = AudioEventsHandler.CurrentTrack.AudioEvent;
            ImGui.Text(track.EventName);
            ImGui.Text($"Volume {track.CurrentVolume}");
        }
        
        ImGui.Separator();
        ImGui.Text("Fading");
        foreach (var fadingAudioEvent in AudioEventsHandler.OutFadingAudioEvents)
        {
            ImGui.Text($"{fadingAudioEvent.AudioEvent.EventName} - {fadingAudioEvent.AudioEvent.CurrentVolume}");
        }
    }
}
