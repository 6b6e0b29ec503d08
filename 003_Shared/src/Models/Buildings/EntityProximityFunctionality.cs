/*
 * Holds a count format string, a radius and an array of entity base Guids.
 */
using System;

namespace Shared.Models.Buildings;

public struct EntityProximityFunctionality
{
    public string CountFormatString;
    public float Radius;
    public Guid[] EntityBaseGuids;
}
