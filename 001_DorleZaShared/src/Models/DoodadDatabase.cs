/*
 * Indexes base doodads three ways: by (path, name) in Doodads, by Guid in GuidMap, and in a folder
 * tree of DoodadMap nodes below RootMap whose folder names pass through CleanUpName. AddDoodad
 * writes all three and renames on a name clash, and RemoveDoodad clears all three, prunes folders
 * left empty and logs the removed (path, name). Lookups by path walk the tree one cleaned segment
 * at a time.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using DorleZa.Shared.Helpers;
using DorleZa.Shared.Serialization.Attributes;

namespace DorleZa.Shared.Models;

public class DoodadDatabase : INotifyPropertyChanged
{
    public DoodadDatabase()
    {
            
    }

    public readonly Dictionary<(string path, string name), BaseDoodad> Doodads = new();
    public readonly DoodadMap RootMap = new("root", null);
    public readonly Dictionary<Guid, BaseDoodad> GuidMap = new();
    public readonly List<(string, string)> RemovedDoodads = new();
        
    public string DatabaseName = "doodads";
    public string Path = "db/doodads";

    /// <summary>
    /// A base placed several times in the world is added once; later repeats hit the Guid check and
    /// log a warning.
    /// </summary>
    public DoodadDatabase(World world) : this()
    {
        foreach (var doodad in world.Doodads)
        {
            AddDoodad(doodad.Base);
        }           
    }

    /// <summary>
    /// Puts count in parentheses at the end of the name, replacing the text after the last '(' when
    /// the name ends with ')': "Oak" becomes "Oak(2)", then "Oak(3)" on the next clash.
    /// </summary>
    private void AddDigitToDoodadName(BaseDoodad doodad, int count)
    {
        if (doodad.Name!.EndsWith(")"))
        {
            doodad.Name = $"{doodad.Name.Substring(0, doodad.Name.LastIndexOf('(') + 1)}{count})";
        }
        else
        {
            doodad.Name += $"({count})";
        }
    }

    public void AddDoodad(BaseDoodad doodad, int count = 2)
    {
        // A Guid already present only logs a warning; the doodad is neither added nor given this
        // database.
        if (GuidMap.TryGetValue(doodad.Guid, out var existing))
        {
            WarningHelper.Warning("There already exists a doodad with this Guid in this database!");
            return;
        }
            
        var map = GetOrCreateMap(doodad.Path);

        // The map check catches clashes the tuple key misses, because folder names are cleaned:
        // "Trees" and "trees" share one map.
        if (Doodads.ContainsKey((doodad.Path, doodad.Name!)) || map.Doodads.ContainsKey(doodad.Name!))
        {
            AddDigitToDoodadName(doodad, count);
            AddDoodad(doodad, count + 1);
        }
        else
        {
            doodad.Database = this;
            map.Doodads[doodad.Name] = doodad;
            Doodads[(doodad.Path, doodad.Name)] = doodad;
            GuidMap[doodad.Guid] = doodad;
        }
    }

    public void RemoveDoodad(BaseDoodad doodad)
    {
        var map = GetMapOrNull(doodad.Path);

        if (map != null)
        {
            map.Doodads.Remove(doodad.Name!);
            CleanUpMap(map);    
        }
        
        Doodads.Remove((doodad.Path, doodad.Name!));
        
        // Sometimes the path isn't the correct one, try again with whatever we find
        var wrongPathPair = Doodads.FirstOrDefault(pair => pair.Value == doodad);
        // Finds an entry still mapping to this object under another key, as when Path or Name
        // changed after adding, and removes it and its folder entry too.
        if (wrongPathPair.Key != default)
        {
            Doodads.Remove(wrongPathPair.Key);

            var wrongPathmap = GetMapOrNull(wrongPathPair.Key.path);

            if (wrongPathmap != null)
            {
                wrongPathmap.Doodads.Remove(doodad.Name!);
                CleanUpMap(wrongPathmap);
            }
        }
        
        GuidMap.Remove(doodad.Guid);
        RemovedDoodads.Add((doodad.Path, doodad.Name!));
    }

    public bool TryGetDoodad(string path, string name, [NotNullWhen(true)] out BaseDoodad? baseDoodad)
    {
        baseDoodad = null;
        var map = GetMapOrNull(path);
        if (map == null) return false;
        return map.Doodads.TryGetValue(name, out baseDoodad);
    }
        
    public bool TryGetDoodad(Guid guid, [NotNullWhen(true)] out BaseDoodad? baseDoodad)
    {
        return GuidMap.TryGetValue(guid, out baseDoodad);
    }

    public DoodadMap? GetMapOrNull(string path)
    {
        // Blank paths mean the root; otherwise each '/' segment is cleaned and looked up, so
        // "Trees/Oak" reaches RootMap.Maps["trees"].Maps["oak"], and any missing segment gives
        // null.
        if (string.IsNullOrWhiteSpace(path)) return RootMap;

        var folders = path.Split('/');
        var map = RootMap;

        foreach (var folderOriginal in folders)
        {
            var folder = CleanUpName(folderOriginal);

            if (!map.Maps.TryGetValue(folder, out var newMap)) return null;
                
            map = newMap;
        }

        return map;
    }

    public DoodadMap GetOrCreateMap(string path)
    {
        // Same walk as GetMapOrNull, but each missing folder is created with a link to its parent.
        if (string.IsNullOrWhiteSpace(path)) return RootMap;

        var folders = path.Split('/');
        var map = RootMap;

        foreach (var folderOriginal in folders)
        {
            var folder = CleanUpName(folderOriginal);
                
            if (map.Maps.TryGetValue(folder, out var newMap))
            {
                map = newMap;
            }
            else
            {
                newMap = new DoodadMap(folder, map);
                map.Maps.Add(folder, newMap);
                map = newMap;
            }
        }

        return map;
    }

    public static void CleanUpMap(DoodadMap map)
    {
        // The root is never removed; an empty folder is detached from its parent, which is then
        // checked in turn, so a chain of empty folders collapses upward.
        if (map.Parent == null) return;
            
        if (map.Doodads.Count == 0 && map.Maps.Count == 0)
        {
            map.Parent.Maps.Remove(map.Name);
            CleanUpMap(map.Parent);
        }
    }

    public static string CleanUpName(string name)
    {
        // Trims, lowercases and replaces each character the platform forbids in file names with
        // '-', so "  Rocks " becomes "rocks".
        name = name.Trim();
        name = name.ToLowerInvariant();
        foreach (var invalidFileNameChar in System.IO.Path.GetInvalidFileNameChars())
        {
            name = name.Replace(invalidFileNameChar, '-');
        }
        return name;
    }

    public static string CleanUpPath(string path)
    {
        return string.Join('/', path.Split('/').Select(CleanUpName));
    }
        
    public event PropertyChangedEventHandler? PropertyChanged;

    private void OnPropertyChanged([CallerMemberName] string? propertyName = null)
    {
        PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
    }
}
