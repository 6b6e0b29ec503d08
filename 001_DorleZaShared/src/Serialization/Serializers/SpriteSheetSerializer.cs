/*
 * Stores a SpriteSheet as its texture name, its sprite width and height as 7-bit encoded integers,
 * and a Vector2 offset. Read rebuilds it through Content.SpriteSheet.
 */
using DorleZa.Shared.Graphics;
using DorleZa.Shared.Serialization;
using DorleZa.Shared.Serialization.Serializers;
using DorleZa.Shared.Storage;
using System;

namespace DorleZa.Shared.Serialization.Serializers;

public class SpriteSheetSerializer : ITypeSerializer
{
    public byte TypeCode => 130;
    public Type Type => typeof(SpriteSheet);

    public void Write(CandideReflection reflection, CandideSerializer serializer, ExtendedBinaryWriter writer, object value)
    {
        SpriteSheet spriteSheet = (SpriteSheet)value;
        writer.Write(spriteSheet.Texture.Name);
        writer.Write7BitEncodedInt(spriteSheet.SpriteWidth);
        writer.Write7BitEncodedInt(spriteSheet.SpriteHeight);
        writer.Write(spriteSheet.Offset);
    }

    public object Read(CandideReflection reflection, CandideDeserializer deserializer, Type type)
    {
        string textureFileName = deserializer.Reader.ReadString();
        int spriteWidth = deserializer.Reader.Read7BitEncodedInt();
        int spriteHeight = deserializer.Reader.Read7BitEncodedInt();
        var offset = deserializer.Reader.ReadVector2();
        // All four fields are read before this check, so returning null when no graphics device is
        // present still leaves the stream at the next value.
        if (deserializer.Graphics == null)
        {
            return null;
        }
        SpriteSheet spriteSheet = Content.SpriteSheet(textureFileName, spriteWidth, spriteHeight, offset);
        // Giving the texture the stored name lets a later Write emit that same name.
        spriteSheet.Texture.Name = textureFileName;
        return spriteSheet;
    }
}
