using System.Text;
using DorleZa.Shared.Storage;
using ObteRa.MessageModels.Entities;

namespace ObteRa.Entities.Serialization;

/// <summary>
/// The compact form of the entity updates the server sends many times a second ("ei"): the time
/// of the snapshot, then the moving entities with their motion, then the entities that stand
/// still. A controller state is written only when there is one.
/// </summary>
public static class EntityInfoSerializer
{
    public static void Write(ExtendedBinaryWriter writer, List<EntityInfoMessage2> entities, List<ImmovableEntityInfoMessage2> immovableEntities, TimeSpan time)
    {
        writer.Write(time.Ticks);
        writer.Write(entities.Count);
        foreach (EntityInfoMessage2 entity in entities)
        {
            writer.Write(entity.EntityId);
            writer.Write(entity.Position);
            writer.Write(entity.Velocity);
            writer.Write(entity.Acceleration);
            writer.Write(entity.AccelerationScale);
            writer.Write(entity.Direction);
            writer.Write(entity.Health);
            WriteState(writer, entity.ControllerState);
        }

        writer.Write(immovableEntities.Count);
        foreach (ImmovableEntityInfoMessage2 entity in immovableEntities)
        {
            writer.Write(entity.EntityId);
            writer.Write(entity.Direction);
            writer.Write(entity.Health);
            WriteState(writer, entity.ControllerState);
        }

        writer.Flush();
    }

    /// <summary>
    /// Reads what Write wrote; the third value is the time of the snapshot, in ticks.
    /// </summary>
    public static (List<EntityInfoMessage2> Entities, List<ImmovableEntityInfoMessage2> ImmovableEntities, long Time) Read(Stream stream)
    {
        using var reader = new ExtendedBinaryReader(null, null, stream, Encoding.UTF8, true);
        long time = reader.ReadInt64();
        int count = reader.ReadInt32();
        var entities = new List<EntityInfoMessage2>(count);
        for (int i = 0; i < count; i++)
        {
            entities.Add(new EntityInfoMessage2
            {
                EntityId = reader.ReadGuid(),
                Position = reader.ReadVector3(),
                Velocity = reader.ReadVector3(),
                Acceleration = reader.ReadVector3(),
                AccelerationScale = reader.ReadSingle(),
                Direction = reader.ReadSingle(),
                Health = reader.ReadSingle(),
                ControllerState = ReadState(reader),
            });
        }

        count = reader.ReadInt32();
        var immovableEntities = new List<ImmovableEntityInfoMessage2>(count);
        for (int i = 0; i < count; i++)
        {
            immovableEntities.Add(new ImmovableEntityInfoMessage2
            {
                EntityId = reader.ReadGuid(),
                Direction = reader.ReadSingle(),
                Health = reader.ReadSingle(),
                ControllerState = ReadState(reader),
            });
        }

        return (entities, immovableEntities, time);
    }

    private static void WriteState(BinaryWriter writer, int? state)
    {
        writer.Write(state.HasValue);
        if (state.HasValue)
        {
            writer.Write(state.Value);
        }
    }

    private static int? ReadState(BinaryReader reader) => reader.ReadBoolean() ? reader.ReadInt32() : null;
}
