/*
 * Carries the data needed to spawn an entity in public fields that callers set as needed instead
 * of using constructor overloads. Its two methods merge string parameters into a lazily created
 * dictionary, keeping the first value set for each key and logging a warning for every later
 * duplicate.
 */
using System;
using System.Collections.Generic;
using DorleZa.Shared.Helpers;
using Microsoft.Xna.Framework;
using Shared.Entity;

namespace ObteRa.ServerControllers
{
    /// <summary>
    /// Effectively a custom constructor with optional parameters that gets around
    /// tons of overloading
    /// </summary>
    public class SpawnEntityArgs
    {
        public Guid Id; //instance Id
        public Guid BaseId; //prefab Id
        public Guid WorldId;
        public Vector3 Position;
        public Vector3 Velocity;
        public float Direction;
        public Dictionary<string, string> Parameters;
        public EntityType EntityType;

        public bool DynamicSpawn;
        public int? State;
        public float? MaxHealth;
        public int? FrameOverride;
        public Guid? InventoryId;

        public Guid? Leader;
        public Guid? RaidId;

        public bool Elite;
        public ushort MapUniqueId;

        /// <summary>
        /// A null dictionary is ignored; merging {"a":"2"} into an existing {"a":"1"} keeps "1" and
        /// logs one warning.
        /// </summary>
        public void AddParameters(Dictionary<string, string> parameters)
        {
            if (parameters is null)
            {
                return;
            }

            // Parameters stays null until something is actually added.
            Parameters ??= [];

            foreach (var (key, value) in parameters)
            {
                if (!Parameters.TryAdd(key, value))
                {
                    ServerWarningHelper.Warning($"Tried to set parameter '{key}' to '{value}' while spawning entity but key was already set.");
                }
            }
        }

        public void AddParameter(string key, string value)
        {
            // A null value is skipped silently, though a null key would still throw from the
            // dictionary.
            if (value is null)
            {
                return;
            }

            Parameters ??= [];

            if (!Parameters.TryAdd(key, value))
            {
                ServerWarningHelper.Warning($"Tried to set parameter '{key}' to '{value}' while spawning entity but key was already set.");
            }
        }
    }
}
