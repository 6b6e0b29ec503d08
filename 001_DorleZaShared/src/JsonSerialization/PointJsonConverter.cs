/*
 * Reads and writes an XNA Point as a JSON object with integer "x" and "y" properties, as a
 * System.Text.Json converter. Write turns Point(3,-4) into {"x":3,"y":-4}, and Read turns that
 * object back into Point(3,-4). If reading throws, the exception is printed to the console and the
 * result is Point.Zero.
 */
using System;
using System.Text.Json;
using System.Text.Json.Serialization;
using Microsoft.Xna.Framework;

namespace DorleZa.Shared.JsonSerialization
{
    public class PointJsonConverter : JsonConverter<Point>
    {
        public override Point Read(
            ref Utf8JsonReader reader,
            Type typeToConvert,
            JsonSerializerOptions options)
        {
            try
            {
                // Moves from the start-object token to the first property name; if there is
                // nothing left to read, the result is Point.Zero.
                if (!reader.Read())
                    return Point.Zero;

                Point point = Point.Zero;
                // Reads exactly two name/value pairs, in either order, and ignores names other
                // than "x" and "y", so such a coordinate stays 0. The Read after each value moves
                // to the next token, so after the second pass the reader is on the token that
                // follows the second value.
                for (var i = 0; i < 2; i++)
                {
                    string key = reader.GetString()!;
                    reader.Read();
                    var value = reader.GetInt32();
                    reader.Read();

                    switch (key)
                    {
                        case "x":
                            point.X = value;
                            break;
                        case "y":
                            point.Y = value;
                            break;
                    }
                }
                return point;
            }catch(Exception e)
            {
                Console.WriteLine(e);
                return Point.Zero;
            }
        }

        public override void Write(
            Utf8JsonWriter writer,
            Point value,
            JsonSerializerOptions options)
        {
            writer.WriteStartObject();
            writer.WriteNumber("x", value.X);
            writer.WriteNumber("y", value.Y);
            writer.WriteEndObject();
            writer.Flush();
        }
    }
}
