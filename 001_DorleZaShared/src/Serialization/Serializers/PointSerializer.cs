/*
 * Stores a Point as two 32-bit integers, X then Y, and reads them in the same order, so Point(3,
 * -2) is written as 3 and then -2.
 */
using DorleZa.Shared.Serialization;
using DorleZa.Shared.Serialization.Serializers;
using DorleZa.Shared.Storage;
using Microsoft.Xna.Framework;
using System;

namespace DorleZa.Shared.Serialization.Serializers;

public class PointSerializer : ITypeSerializer
{
    public byte TypeCode => 69;

    public Type Type => typeof(Point);

    public void Write(CandideReflection reflection, CandideSerializer serializer, ExtendedBinaryWriter writer, object value)
    {
        Point point = (Point)value;
        writer.Write(point.X);
        writer.Write(point.Y);
    }

    public object Read(CandideReflection reflection, CandideDeserializer deserializer, Type type)
    {
        // Order matters here: swapping these two reads would transpose every stored point.
        int x = deserializer.Reader.ReadInt32();
        int y = deserializer.Reader.ReadInt32();
        return new Point(x, y);
    }
}
