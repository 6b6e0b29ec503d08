/*
 * Data for a construction resource: id, icon, StringId name and description, frame, optional base
 * Guid and attraction.
 */
using System;
using Shared.Text;

namespace Shared.Models.Construction;

public struct ConstructionResourceDataModel
{
    public string Id;
    public string Icon;
    public StringId Name;
    public StringId Description;
    public int EntityFrame;
    public Guid? DefaultBaseGuid;
    public float PotmanAttraction;
}
