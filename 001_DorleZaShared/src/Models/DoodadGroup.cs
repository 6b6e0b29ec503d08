/*
 * Keeps a multi-selection of placed doodads that moves as one: Doodads and Offsets are parallel
 * lists, each offset measured from Origin, the first added doodad's position. Selected marks one
 * member, and the color methods switch members between the default and multi-select editor colors.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;

namespace DorleZa.Shared.Models;

public sealed class DoodadGroup : IDisposable
{
    public WorldDoodad? Selected;
    public BaseDoodad? Doodad => Selected?.Base;

    public readonly List<WorldDoodad> Doodads = new();
    public readonly List<Vector3> Offsets = new();

    public Vector3 Origin = Vector3.Zero;

    public DoodadGroup(BaseDoodad doodad)
    {
        Add(new WorldDoodad(doodad));
    }

    public DoodadGroup()
    {
    }

    /// <summary>
    /// Clones each member, whereas ShallowCopy adds the same objects; both recompute offsets from
    /// current positions.
    /// </summary>
    public DoodadGroup(DoodadGroup other)
    {
        foreach (var doodad in other.Doodads)
        {
            Add(doodad.Clone());
        }
    }

    public DoodadGroup ShallowCopy()
    {
        var doodadGroup = new DoodadGroup();

        foreach (var doodad in Doodads)
        {
            doodadGroup.Add(doodad);
        }

        return doodadGroup;
    }

    public void ResetColors()
    {
        foreach (var doodad in Doodads)
        {
            doodad.EditorColor = WorldDoodad.DefaultColor;
        }
            
        Selected = null;
    }

    public void SetColors()
    {
        foreach (var doodad in Doodads)
        {
            doodad.EditorColor = WorldDoodad.MultiSelectColor;
        }
    }

    public void Clear()
    {
        foreach (var doodad in Doodads)
        {
            doodad.EditorColor = WorldDoodad.DefaultColor;
        }

        Doodads.Clear();
        Offsets.Clear();
        Origin = Vector3.Zero;
        Selected = null;
    }

    public void Add(WorldDoodad doodad)
    {
        // The first doodad fixes Origin and becomes Selected, so its offset is zero.
        if (Doodads.Count == 0)
        {
            Origin = doodad.Position;
            Selected = doodad;
        }

        Doodads.Add(doodad);
        Offsets.Add(doodad.Position - Origin);
    }

    public void Move(Vector3 move)
    {
        // Shifts Origin and places each member at Origin plus its offset: with the first at
        // (10,0,0) and another at (12,0,5), moving by (1,0,0) puts them at (11,0,0) and (13,0,5).
        Origin += move;

        foreach (var (doodad, offset) in Doodads.Zip(Offsets, Tuple.Create))
        {
            doodad!.Position = Origin + offset;
        }
    }

    /// <summary>
    /// Selects target if it is a member; otherwise appends it when add is true, or returns false.
    /// </summary>
    public bool Select(WorldDoodad target, bool add = false)
    {
        foreach (var doodad in Doodads)
        {
            if (doodad == target)
            {
                Selected = target;
                return true;
            }
        }

        if (add)
        {
            Add(target);
            Selected = target;
            return true;
        }

        return false;
    }

    public bool Contains(WorldDoodad? target)
    {
        if (target == null) return false;
            
        foreach (var doodad in Doodads)
        {
            if (doodad == target)
            {
                return true;
            }
        }

        return false;
    }

    public int Count => Doodads.Count;

    public void Dispose()
    {
        foreach (var doodad in Doodads)
        {
        }

        Doodads.Clear();
    }
}
