using Calratec;
using Calratec.Ambience;
using Calratec.Sound;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Tests.Shared;
using AudioEvent = Calratec.Sound.AudioEvent.AudioEvent;

namespace Tests.Calratec.World;

[Collection(SharedDataCollection.Name)]
public class AmbienceFadeTests
{
    [Fact]
    public void AFadeReversedHalfwayKeepsItsStrengthAndEndsInactive()
    {
        var fade = new FadeHandler();
        fade.FadeIn(2f);
        fade.Update(0.8f);
        Assert.Equal(0.4f, fade.Strength, 3);

        fade.FadeOut(2f);
        Assert.Equal(0.4f, fade.Strength, 3);
        fade.Update(0.8f);
        Assert.Equal(FadeHandler.FadeState.Inactive, fade.State);
        Assert.Equal(0f, fade.Strength);

        fade.FadeIn(1f);
        fade.Update(1f);
        Assert.Equal(FadeHandler.FadeState.FullyActive, fade.State);
        Assert.Equal(1f, fade.Strength);
    }

    /// <summary>
    /// A loop held by a count, made with or without its play flag, is silent until its first
    /// holder and plays until its last lets go (it never played, or played with none holding it).
    /// </summary>
    [Fact]
    public void AReferenceCountedLoopPlaysFromItsFirstHolderUntilItsLastLetsGo()
    {
        var content = Globals.ContentManager;
        Globals.ContentManager = new ContentManager(new GameServiceContainer(), "Content");
        SoundPlayer.Initialize();
        Globals.ContentManager = content;
        var type = typeof(AudioEvent).Assembly.GetType("Calratec.Sound.AudioEvent.SemaphoricAudioEvent2D")!;
        foreach (bool play in new[] { false, true })
        {
            var loop = (AudioEvent)Activator.CreateInstance(type, new AudioEventArgs("event:/environment/ambience_loop", play))!;
            void Count(string step) => type.GetMethod(step + "Semaphore")!.Invoke(loop, null);

            Assert.True(loop.HasStoppedPlaying());
            Count("Increment");
            Count("Increment");
            Count("Decrement");
            Assert.False(loop.HasStoppedPlaying());
            Count("Decrement");
            Assert.True(loop.HasStoppedPlaying());
        }
    }

    /// <summary>
    /// The shared null sound asked to play if stopped does nothing (it looked up its placeholder
    /// name and threw).
    /// </summary>
    [Fact]
    public void TheSharedNullSoundAskedToPlayIfStoppedStaysSilent()
    {
        AudioEvent.Null.PlayIfStopped();
        AudioEvent.Null.PlayIfStopped(new FmodParameter("stoploop", 0));
        Assert.False(AudioEvent.Null.Playing);
    }
}
