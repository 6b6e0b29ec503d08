/*
 * Stores a Texture2D through the writer's Texture2D overload and rebuilds it with the reader's
 * ReadTexture2D. The byte layout is set entirely by those two methods, so they must stay in step.
 */
using DorleZa.Shared.Serialization;
using DorleZa.Shared.Serialization.Serializers;
using DorleZa.Shared.Storage;
using Microsoft.Xna.Framework.Graphics;
using System;

namespace DorleZa.Shared.Serialization.Serializers;

public class Texture2DSerializer : ITypeSerializer
{
    public byte TypeCode => 71;

    public Type Type => typeof(Texture2D);

    public void Write(CandideReflection reflection, CandideSerializer serializer, ExtendedBinaryWriter writer, object value)
    {
        Texture2D texture2D = (Texture2D)value;
        writer.Write(texture2D);
    }

    public object Read(CandideReflection reflection, CandideDeserializer deserializer, Type type)
    {
        Texture2D texture2D = deserializer.Reader.ReadTexture2D();
        return texture2D;
    }
}
