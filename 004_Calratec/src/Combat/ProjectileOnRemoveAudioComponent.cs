/*
 * Wraps one ProjectileAudioEventArgs: an event name with volume and pitch.
 */
using Calratec.Data;

namespace Calratec.Combat;

public struct ProjectileOnRemoveAudioComponent
{
    public ProjectileAudioEventArgs AudioEventArgs;
}
