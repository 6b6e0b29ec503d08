/*
 * Converts Vector2 to and from a JSON object with number properties "x" and "y". Write emits both
 * and flushes; Read expects exactly two number properties in either order and ignores any other
 * name.
 */
using Microsoft.Xna.Framework;
using System;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace DorleZa.Shared.JsonSerialization;

public class Vector2JsonConverter : JsonConverter<Vector2>
{
    public override Vector2 Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options)
    {
        try
        {
            // Steps from StartObject to the first property name; each loop pass reads a name,
            // steps to its value, then steps on, leaving the reader on EndObject after two pairs.
            if (!reader.Read())
                return Vector2.Zero;

            Vector2 result = Vector2.Zero;

            for (int i = 0; i < 2; i++)
            {
                var key = reader.GetString();

                reader.Read();

                var value = reader.GetSingle();

                reader.Read();

                switch (key)
                {
                    case "x":
                        result.X = value;
                        break;
                    case "y":
                        result.Y = value;
                        break;
                    default: break;
                }
            }

            return result;
        }
        catch (Exception ex)
        {
            // Any read error is printed to the console and Vector2.Zero is returned.
            Console.WriteLine(ex);
        }

        return Vector2.Zero;
    }

    public override void Write(Utf8JsonWriter writer, Vector2 value, JsonSerializerOptions options)
    {
        writer.WriteStartObject();
        writer.WriteNumber("x", value.X);
        writer.WriteNumber("y", value.Y);
        writer.WriteEndObject();
        writer.Flush();
    }
}
