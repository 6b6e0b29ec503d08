/*
 * Keeps a registry of component templates by name and hands out copies, so callers never change
 * the registered templates.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

namespace DorleZa.Shared.EntityComponentStuff;

public static class EntityComponentsHelper
{
    static readonly Dictionary<string, EntityComponent> Components = new();

    public static void Load(IReadOnlyCollection<EntityComponent> components)
    {
        foreach (var definition in components)
        {
            // A later definition with the same name replaces the earlier one.
            Components[definition.Name] = definition;
        }
    }

    public static IEnumerable<EntityComponent> GetComponents()
    {
        // Returns the registered templates themselves, not copies.
        return Components.Values;
    }

    public static EntityComponent? GetComponent(string name)
    {
        // Throws KeyNotFoundException for an unregistered name; TryGetComponent returns false
        // instead.
        return Components[name].Copy();
    }

    public static bool TryGetComponent(string name, [NotNullWhen(true)] out EntityComponent? component)
    {
        if (!Components.TryGetValue(name, out component))
            return false;
        component = component.Copy();
        return true;
    }
}
