/*
 * Turns AmbienceSoundState's per-frame choice into actions on one FadingAudioEventsHandler: an
 * empty name fades out the current track, a name equal to the current track only updates its FMOD
 * parameter, and any other name switches tracks. The handler's own Update then advances the fades.
 * A debug ImGui panel lists the current track and those fading out.
 */
using Calratec.Sound.AudioEvent;
using FontStashSharp;
using ImGuiNET;
using Microsoft.Xna.Framework;

namespace Calratec.Sound.MusicAmbienceSystems;

public static class AmbienceSoundSystem
{
    private static readonly FadingAudioEventsHandler AudioEventsHandler = new();

    public static void StopAll()
    {
        AudioEventsHandler.StopAll();
    }
    
    public static void SyncFullGameState()
    {
        // Stops every track before handing over to the state's resync.
        StopAll();
        AmbienceSoundState.SyncFullGameState();
    }
    
    public static void Update(GameTime gameTime)
    {
        var fadingTrackArgs = AmbienceSoundState.GetTrackArgs((float)gameTime.ElapsedGameTime.TotalSeconds);

        if (fadingTrackArgs.KeepPlayingPrevious == false)
        {
            if (string.IsNullOrEmpty(fadingTrackArgs.EventName))
            {
                AudioEventsHandler.FadeOutCurrentTrack();
            }
            else
            {
                // Matching names never restart the event or apply the args' volume; only a
                // parameter, if present, is applied.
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

        // Runs even when KeepPlayingPrevious is set, so fades keep moving.
        AudioEventsHandler.Update(gameTime.ElapsedGameTime.TotalSeconds);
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
