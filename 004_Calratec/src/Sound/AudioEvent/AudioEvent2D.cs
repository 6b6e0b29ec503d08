/*
 * Plain event that keeps all base behaviour, so its 3D attributes never reach FMOD.
 */
namespace Calratec.Sound.AudioEvent;

internal class AudioEvent2D : AudioEvent
{
    internal AudioEvent2D(AudioEventArgs args) : base(args)
    {
    }
}
