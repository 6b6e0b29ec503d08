/*
 * Binds an audio event to a fixed map position. The event is placed at (X, Y, 0) on creation,
 * started on Load only when AutoPlay is set, stopped on Unload, and advanced each frame by Update,
 * which subclasses override to move it.
 */
using Calratec.Sound.AudioEvent;
using DorleZa.Shared.Graphics;
using Microsoft.Xna.Framework;

namespace Calratec.Sound
{
    public class AudioSource
    {
        internal AudioEvent.AudioEvent AudioEvent { get; }
        internal Vector2 Position { get; }
        internal bool AutoPlay { get; }

        internal AudioSource(AudioEvent.AudioEvent audioEvent, Vector2 position, bool autoPlay)
        {
            Position = position;
            AudioEvent = audioEvent;
            AutoPlay = autoPlay;
            audioEvent.SetPosition(new Vector3(position.X, position.Y,0));
        }

        public virtual void Update(float dt)
        {
            AudioEvent.Update(dt);
        }

        internal void Unload()
        {
            AudioEvent.Stop(true);
        }

        internal void Load()
        {
            if (AutoPlay)
            {
                AudioEvent.Play();
            }
        }
    }
}
