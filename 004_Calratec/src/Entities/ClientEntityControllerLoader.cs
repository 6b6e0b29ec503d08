/*
 * Builds two lookup tables from the concrete subclasses of AbstractController and AbstractAi found
 * in the assembly that holds ClientAiBase, then creates instances from them by name. Each key is
 * the lowercased type name with a trailing "controller" or "ai" removed. CreateController and
 * CreateAi shape the requested name the same way, so "PlayerController", "playercontroller" and
 * "Player" all find the same type. Initialize must run before either create method, because both
 * read the maps directly. Each created object is then attached to the given entity or controller.
 */
using Calratec.Entities.Ai;
using Shared.Entity;
using DorleZa.Shared.Helpers;
using Shared.Entity.Base;
using System;
using System.Collections.Generic;
using System.Reflection;

namespace Calratec.Entities;

public static class ClientEntityControllerLoader
{
	public static Dictionary<string,Type> ControllerMap;
	public static Dictionary<string,Type> AiMap;

	public static void Initialize()
	{
		// The early return only happens when both maps exist; if just one is set, both are rebuilt
		// from scratch.
		if(ControllerMap is not null && AiMap is not null) return;
		//Load EntityControllers
		ControllerMap = [];
		foreach (var type in typeof(ClientAiBase).Assembly.GetTypes())
		{
            if (type.IsAbstract) continue;
            if (!type.IsSubclassOf(typeof(AbstractController))) continue;

            // Both example spellings end in "controller", so a "FooController" and a "Foo" type
            // would share the key "foo", and Add would throw ArgumentException.
            string key = type.Name.ToLowerInvariant();
            if (key.EndsWith("controller"))
			{
				// Drops the ten characters of "controller": "PlayerController" becomes
				// "playercontroller" and then "player".
				ControllerMap.Add(key[..^10], type);
			}
            else
            {
                ControllerMap.Add(key, type);
            }
        }

        AiMap = [];
        foreach (var type in typeof(ClientAiBase).Assembly.GetTypes())
        {
            if (type.IsAbstract) continue;
            if (!type.IsSubclassOf(typeof(AbstractAi))) continue;

            string key = type.Name.ToLowerInvariant();
            if (key.EndsWith("ai"))
            {
                // Drops the two characters of "ai": "BanditAi" becomes "banditai" and then
                // "bandit".
                AiMap.Add(key[..^2], type);
            }
            else
            {
                AiMap.Add(key, type);
            }
        }
    }

    public static AbstractController CreateController(string name, EntityWrapper entity)
    {
        // An empty name gives null before any lookup, and no warning is written.
        if(name.Length == 0) return null;

        AbstractController res = null;

        name = name.ToLowerInvariant();
        if(name.EndsWith("controller")) name = name[..^10];

        if (ControllerMap.TryGetValue(name, out var type))
        {
            res = ReflectionHelper.CreateInstance<AbstractController>(type);
        }
        else
        {
            // An unknown controller name logs a warning, but CreateAi returns null silently for an
            // unknown AI name.
            WarningHelper.Warning($"Unknown Controller '{name}' for entity '{entity.Name}' ({entity.BaseGuid})");
        }
        // Attaching happens only when an instance was actually created.
        if (res is null) return null;

        res.AttachEntity(entity);
        return res;
    }
    public static AbstractAi CreateAi(string name, EntityControllerBase controller)
    {
	    if(name.Length == 0) return null;

	    AbstractAi res = null;

	    name = name.ToLowerInvariant();
	    if(name.EndsWith("ai")) name = name[..^2];

	    if (AiMap.TryGetValue(name, out var type))
	    {
		    res = ReflectionHelper.CreateInstance<AbstractAi>(type);
	    }
	    if (res is null) return null;

	    res.AttachEntityController(controller);
	    return res;
    }
}
