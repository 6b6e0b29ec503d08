/*
 * Names an audio event and gives the volume and pitch to play it.
 */
namespace Calratec.Data;

public struct ProjectileAudioEventArgs
{
    public string EventName;
    public float Volume;
    public float Pitch;
}
