/*
 * Node in the doodad folder tree: child folders and doodads keyed by name, plus a Parent that is
 * null for the root.
 */
using System.Collections.Generic;
using DorleZa.Shared.Serialization.Attributes;

namespace DorleZa.Shared.Models;

public class DoodadMap
{
    public readonly string Name;
    public readonly Dictionary<string, DoodadMap> Maps = new();
    public readonly Dictionary<string, BaseDoodad> Doodads = new();
    [Unmanaged]
    public readonly DoodadMap? Parent;
        
    public DoodadMap(string name, DoodadMap? parent)
    {
        Name = name;
        Parent = parent;
    }

    public override string ToString()
    {
        return Name;
    }
}
