/*
 * Resolves type names to loaded types, including types whose assembly or namespace differs from
 * the name given. RegisterAssembly indexes an assembly's types by short name, and AlsoLookIn
 * records further assemblies to search for a given one. FindType then tries a manual redirect,
 * then the assembly's own index, then those further assemblies in order. All state lives in static
 * dictionaries, so each assembly a lookup should reach has to be registered first.
 */
using DorleZa.Shared.Helpers;
using System;
using System.Collections.Generic;
using System.Reflection;

namespace DorleZa.Shared.Serialization.Resolvers;

public static class MovedTypeResolver
{
    /// <summary>
    /// Keyed by the exact type name passed to FindType, and consulted only when an assembly is
    /// given.
    /// </summary>
    public static readonly Dictionary<string, Type> ManualTypeRedirects = new Dictionary<string, Type>();

    /// <summary>
    /// Maps an assembly full name to each short type name, and each short name to every type that
    /// shares it, such as same-named types in different namespaces.
    /// </summary>
    private static readonly Dictionary<string, Dictionary<string, List<Type>>> AssemblyTypeNameToTypesDictionary = new Dictionary<string, Dictionary<string, List<Type>>>();

    /// <summary>
    /// Maps an assembly full name to the full names of further assemblies to search, in the order
    /// they were added.
    /// </summary>
    private static readonly Dictionary<string, List<string>> OtherAssembliesToCheck = new Dictionary<string, List<string>>();

    /// <summary>
    /// A second call for an assembly already indexed does nothing.
    /// </summary>
    public static void RegisterAssembly(Assembly assembly)
    {
        string fullName = assembly.FullName;
        if (fullName == null)
        {
            WarningHelper.Warning("Assembly name was null for assembly " + assembly.GetName().FullName);
            return;
        }
        if (AssemblyTypeNameToTypesDictionary.ContainsKey(fullName))
        {
            return;
        }
        Dictionary<string, List<Type>> typesByShortName = new Dictionary<string, List<Type>>();
        foreach (Type type in assembly.GetTypes())
        {
            string name = type.Name;
            if (typesByShortName.TryGetValue(name, out var sameNameTypes))
            {
                sameNameTypes.Add(type);
            }
            else
            {
                typesByShortName.Add(type.Name, new List<Type> { type });
            }
        }
        AssemblyTypeNameToTypesDictionary[fullName] = typesByShortName;
    }

    /// <summary>
    /// Null arguments are ignored, and a place already listed is not added twice.
    /// </summary>
    public static void AlsoLookIn(string assemblyFullName, string otherPlace)
    {
        if (assemblyFullName != null && otherPlace != null)
        {
            if (OtherAssembliesToCheck.TryGetValue(assemblyFullName, out var otherPlaces))
            {
                if (!otherPlaces.Contains(otherPlace))
                {
                    otherPlaces.Add(otherPlace);
                }
            }
            else
            {
                OtherAssembliesToCheck[assemblyFullName] = new List<string> { otherPlace };
            }
        }
    }

    public static void AlsoLookIn(Assembly originalAssembly, Assembly otherAssembly)
    {
        RegisterAssembly(originalAssembly);
        RegisterAssembly(otherAssembly);
        AlsoLookIn(originalAssembly.FullName, otherAssembly.FullName);
        AlsoLookIn(originalAssembly.FullName, otherAssembly.FullName);
    }

    /// <summary>
    /// If the requested name contains one fixed marker, this returns the first loaded assembly
    /// whose full name contains a second marker. Otherwise it matches by exact name or by simple
    /// name alone, so a different version still matches. It returns null when nothing matches.
    /// </summary>
    public static Assembly FindAssembly(AssemblyName assemblyName)
    {
        if (assemblyName.FullName.Contains("Farkeep"))
        {
            Assembly[] assemblies = AppDomain.CurrentDomain.GetAssemblies();
            foreach (Assembly assembly in assemblies)
            {
                if (assembly.FullName?.Contains("Romestead") == true)
                {
                    return assembly;
                }
            }
        }
        else
        {
            Assembly[] assemblies = AppDomain.CurrentDomain.GetAssemblies();
            foreach (Assembly assembly in assemblies)
            {
                AssemblyName name = assembly.GetName();
                if (assemblyName.Equals(name) || assemblyName.Name == name.Name)
                {
                    return assembly;
                }
            }
        }
        return null;
    }

    public static Type FindType(Assembly assembly, string typeName, bool caseSensitive)
    {
        string shortName = typeName;
        // The short name is the text after the last dot, so "A.B.Sword" gives "Sword"; a name
        // whose last dot is its first or final character is kept whole.
        int lastDotIndex = typeName.LastIndexOf('.');
        if (lastDotIndex > 0 && lastDotIndex < typeName.Length - 1)
        {
            shortName = typeName[(lastDotIndex + 1)..];
        }
        // Without an assembly, each registered assembly is tried in dictionary order and the first
        // hit wins.
        if (assembly == null)
        {
            foreach (string key in AssemblyTypeNameToTypesDictionary.Keys)
            {
                Type type = LookForType(typeName, key, shortName, takeIfSingleMatch: true);
                if (type != null)
                {
                    return type;
                }
            }
            return null;
        }
        if (ManualTypeRedirects.TryGetValue(typeName, out var redirectedType))
        {
            return redirectedType;
        }
        string fullName = assembly.FullName;
        if (fullName == null)
        {
            return null;
        }
        Type foundType = LookForType(typeName, fullName, shortName, takeIfSingleMatch: true);
        if (foundType != null)
        {
            return foundType;
        }
        if (!OtherAssembliesToCheck.TryGetValue(fullName, out var otherAssemblyNames))
        {
            return null;
        }
        foreach (string otherAssemblyName in otherAssemblyNames)
        {
            // A lone short-name candidate is taken only when exactly one other place is listed.
            // With several places, the candidate must match the full name, so a same-named type in
            // an earlier place is not returned instead.
            foundType = LookForType(typeName, otherAssemblyName, shortName, otherAssemblyNames.Count == 1);
            if (foundType != null)
            {
                return foundType;
            }
        }
        return null;
    }

    private static Type LookForType(string typeName, string assemblyFullName, string shortName, bool takeIfSingleMatch)
    {
        // Returns null for an assembly that was never registered, so types in unindexed assemblies
        // are never found.
        if (!AssemblyTypeNameToTypesDictionary.TryGetValue(assemblyFullName, out var typesByShortName))
        {
            return null;
        }
        if (!typesByShortName.TryGetValue(shortName, out var candidates))
        {
            return null;
        }
        // Lookup is by short name. Otherwise the full typeName must match a candidate.
        if (candidates.Count == 1 && takeIfSingleMatch)
        {
            return candidates[0];
        }
        foreach (Type candidate in candidates)
        {
            if (candidate.FullName == typeName)
            {
                return candidate;
            }
        }
        return null;
    }
}
