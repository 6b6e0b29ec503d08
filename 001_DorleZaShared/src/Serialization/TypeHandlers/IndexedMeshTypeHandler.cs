/*
 * Stores IndexedMesh objects and their subclasses through the writer's and reader's own mesh
 * methods, under the versioning of AbstractDynamicTypeHandler. Clone returns the same instance, so
 * copies share the mesh.
 */
using System;
using DorleZa.Shared.Models;
using DorleZa.Shared.Storage;

namespace DorleZa.Shared.Serialization.TypeHandlers;

public class IndexedMeshTypeHandler : AbstractDynamicTypeHandler
{
  public override byte TypeCode => 80;
  public override int Version => 0;

  public override object? Clone(CandideReflection reflection, object source)
  {
    return source;
  }

  public override object? CustomDeserialize(CandideReflection reflection, CandideDeserializer deserializer, object target, int version)
  {
    // Only stored version 0 can be read, matching Version; any other value throws.
    if (version != 0) throw new Exception("Unhandled indexed mesh version.");
    var mesh = deserializer.Reader.ReadIndexedMesh(true);
    return mesh;
  }

  public override void CustomSerialize(CandideReflection reflection, CandideSerializer serializer, ExtendedBinaryWriter writer, object source)
  {
    writer.Write((IndexedMesh)source);
  }

  public override bool CanHandle(CandideReflection reflection, Type type)
  {
    return typeof(IndexedMesh).IsAssignableFrom(type);
  }
}
