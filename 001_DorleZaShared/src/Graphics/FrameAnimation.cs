/*
 * Steps through a sequence of sprite frame ids over time. Update adds elapsed time to TimeCounter
 * and, once it reaches FrameDuration, advances CurrentIndex by the number of whole frame durations
 * elapsed, keeping the remainder. Looping animations wrap the index, while non-looping ones clamp
 * at the last frame. The type is a struct, so an Update made on a copy does not change the stored
 * animation. One constructor takes a per-frame duration and the other splits a total duration
 * evenly across the frames.
 */
using System;
using DorleZa.Shared.Helpers;

namespace DorleZa.Shared.Graphics;

public struct FrameAnimation {
    public readonly int[] Frames;      // Frame ids and the order in which to start them
    public float FrameDuration;        // How long any individual frame lasts for
    public int CurrentIndex;           // Index for current frame in Frames
    public float TimeCounter;
    public bool Loop;

    /// <summary>
    /// With the default float.MaxValue duration, TimeCounter in practice never reaches
    /// FrameDuration, so the single frame stays put.
    /// </summary>
    public static FrameAnimation SingleFrameAnimation(int frame, float frameDuration = float.MaxValue, bool loop = true) {
        return new FrameAnimation(new[] { frame }, frameDuration, loop);
    }

    public double TimeAnimated => CurrentIndex * FrameDuration + TimeCounter;
    /// <summary>
    /// For 4 frames of 0.1, index 2 and counter 0.05: 0.25 / 0.4 = 0.625.
    /// </summary>
    public double Progress => TimeAnimated / (Frames.Length * FrameDuration);

    /// <summary>
    /// Steps only when the index changes, ignoring time within the frame.
    /// </summary>
    public float ChoppyProgress => (float)CurrentIndex / Frames.Length;

    public int CurrentFrame => Frames[CurrentIndex];

    public FrameAnimation(int[] frames, float frameDuration = 0.1f, bool loop = true) {
        TimeCounter = 0;
        Frames = frames;
        FrameDuration = frameDuration;
        TimeCounter = 0f;
        CurrentIndex = 0;
        Loop = loop;
    }

    public FrameAnimation(float animationDuration, int[] frames, bool loop = true) {
        TimeCounter = 0;
        Frames = frames;
        // A total of 1.0 over 4 frames gives 0.25 per frame.
        FrameDuration = animationDuration / frames.Length;
        TimeCounter = 0f;
        CurrentIndex = 0;
        Loop = loop;
    }

    public void Update(double time) {
        TimeCounter += (float)time;

        // Time is added before this check, so a finished non-looping animation keeps accumulating
        // time, which is what lets DoneAndTimed become true.
        if (Done() && !Loop || TimeCounter < FrameDuration) return;
        // With a duration of 0.1 and a counter of 0.25, two frames are skipped and 0.05 is kept.
        int skippedFrames = (int)(TimeCounter / FrameDuration);
        TimeCounter -= skippedFrames * FrameDuration;
        CurrentIndex += skippedFrames;
        // With 4 frames and index 5, looping gives 1 and non-looping gives 3.
        CurrentIndex = Loop ? CurrentIndex % Frames.Length : Math.Min(CurrentIndex, Frames.Length - 1);
    }

    /// <summary>
    /// Searches forward from the current index, wrapping around, for the first slot holding frame;
    /// if none matches, the loop makes a full lap and the index is left unchanged, though time is
    /// still reset.
    /// </summary>
    public void JumpToFrame(int frame) {
        var index = CurrentIndex;
        var lengthCounter = Frames.Length;
        while (Frames[index] != frame && lengthCounter > 0) {
            lengthCounter--;
            index++;
            index %= Frames.Length;
        }

        CurrentIndex = index;
        TimeCounter = 0;
    }

    public void JumpToIndex(int index) {
        CurrentIndex = index % Frames.Length;
    }

    public void RandomIndex(Random random) {
        // NextDouble is below 1, so the index lies between 0 and Length - 1.
        CurrentIndex = (int)(Frames.Length * random.NextDouble());
    }

    public void RandomTime(Random random) {
        RandomIndex(random);
        TimeCounter = random.NextFloat() * FrameDuration;
    }

    public void Restart() {
        CurrentIndex = 0;
        TimeCounter = 0;
    }

    public int GetFrame() {
        return Frames[CurrentIndex];
    }

    public double TimeLength() {
        return FrameDuration * Frames.Length;
    }

    public bool Done() {
        return CurrentIndex == Frames.Length - 1;
    }

    public bool DoneAndTimed() {
        // Also needs the last frame's full duration to have elapsed, unlike Done.
        return CurrentIndex == Frames.Length - 1 && TimeCounter >= FrameDuration;
    }

    public void CatchUp() {
        // Caps the accumulated backlog at one frame, so the next Update skips at most a frame or
        // so instead of many.
        TimeCounter = Math.Min(TimeCounter, FrameDuration);
    }
}
