using System;

namespace Calratec.Multiplayer.Network;

/// <summary>
/// Applies to methods only. It cannot be repeated on one method and is not inherited.
/// </summary>
[AttributeUsage(AttributeTargets.Method, Inherited = false, AllowMultiple = false)]
public class NetInitializeAttribute : Attribute
{
}
