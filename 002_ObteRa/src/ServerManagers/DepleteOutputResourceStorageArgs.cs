/*
 * Arguments for taking an amount of one resource from a building's output storage, with optional
 * data for spawning an entity: a new id, a position and a world.
 */
using ObteRa.SimulationModels;
using Shared.Models.Citizens;
using System;

namespace ObteRa.ServerManagers
{
    public struct DepleteOutputResourceStorageArgs
    {
        public BuildingSimulationModel Building;

        public string ResourceId;

        public int Amount;

        public DepleteResourceStorageSpawnEntityArgs? SpawnEntityArgs;
    }

    public struct DepleteResourceStorageSpawnEntityArgs
    {
        public Guid NewEntityId;
        public Vector3 Position;
        public Guid WorldId;
    }
}
