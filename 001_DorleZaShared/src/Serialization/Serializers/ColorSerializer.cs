/*
 * Stores an XNA Color as its 32-bit packed value and rebuilds it with the Color constructor that
 * takes a uint.
 */
using DorleZa.Shared.Storage;
using Microsoft.Xna.Framework;
using System;

namespace DorleZa.Shared.Serialization.Serializers
{
    public class ColorSerializer : ITypeSerializer
    {
        public byte TypeCode => 65;
        public Type Type => typeof(Color);

        public void Write(CandideReflection reflection, CandideSerializer serializer, ExtendedBinaryWriter writer, object value)
        {
            var t = (Color)value;
            // PackedValue holds all four channels in one uint, so a color takes four bytes.
            writer.Write(t.PackedValue);
        }

        public object Read(CandideReflection reflection, CandideDeserializer deserializer, Type type)
        {
            return new Color(deserializer.Reader.ReadUInt32());
        }
    }
}
