/*
 * Wraps a single AudioEvent so it can be stored as a component.
 */
using Calratec.Sound.AudioEvent;

namespace Calratec.Combat;

public struct ProjectileAudioEventComponent
{
    public AudioEvent AudioEvent;
}
