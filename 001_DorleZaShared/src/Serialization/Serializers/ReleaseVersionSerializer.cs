/*
 * Stores a ReleaseVersion as four fields, release, major, minor and patch, and reads them back as
 * unsigned 32-bit values in the same order into the four-argument constructor.
 */
using DorleZa.Shared.Models;
using DorleZa.Shared.Storage;
using System;

namespace DorleZa.Shared.Serialization.Serializers;

public class ReleaseVersionSerializer : ITypeSerializer
{
    public byte TypeCode => 81;
    public Type Type => typeof(ReleaseVersion);

    public void Write(CandideReflection reflection, CandideSerializer serializer, ExtendedBinaryWriter writer, object value)
    {
        var version = (ReleaseVersion)value;
        writer.Write(version.Release);
        writer.Write(version.Major);
        writer.Write(version.Minor);
        writer.Write(version.Patch);
    }

    public object Read(CandideReflection reflection, CandideDeserializer deserializer, Type type)
    {
        // The reads must stay in Write's order; swapping two of them would swap those parts of the
        // version.
        var release = deserializer.Reader.ReadUInt32();
        var major = deserializer.Reader.ReadUInt32();
        var minor = deserializer.Reader.ReadUInt32();
        var patch = deserializer.Reader.ReadUInt32();

        return new ReleaseVersion(release, major, minor, patch);
    }
}
