/*
 * Converts PlayerKeyBinds to and from a JSON object holding two booleans and two three-slot
 * arrays, one for keyboard or mouse bindings and one for gamepad buttons. Write emits that layout,
 * and Read walks the tokens by position rather than by property name, so the two must keep the
 * same property order. Read also accepts a leading Id property, and it returns null if any step
 * throws.
 */
using System;
using System.Collections.Generic;
using Calratec.Input;
using Calratec.UserSettings;
using Microsoft.Xna.Framework.Input;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace Calratec.Toolkit
{

    public class PlayerKeyBindsConverter : JsonConverter<PlayerKeyBinds>
    {
        private const string KeyboardMouseNameField = "Mouse/Keyboard";
        private const string HandControllerNameField = "Handcontroller";

        /// <summary>
        /// Starts on the object's StartObject token and must finish on its EndObject, as
        /// System.Text.Json requires of converters.
        /// </summary>
        public override PlayerKeyBinds Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options)
        {
            try
            {
                reader.Read();
                // Only this first property name is compared; every later name is stepped over with
                // a bare Read, so renamed properties still load as long as the order holds.
                if (reader.GetString() == "Id")
                {
                    reader.Read();
                    var id = reader.GetString();
                    // A JSON null Id yields no bindings at all, while a non-null Id is read and
                    // then ignored.
                    if (id == null)
                    {
                        return null;
                    }

                    reader.Read();
                }

                // Moves from the property name to the DisplayForMouse value; after the optional Id
                // branch the reader sits on that same name, so both paths meet here.
                reader.Read();
                var displayforMouse = reader.GetBoolean();

                reader.Read();
                reader.Read();
                var displayforGamePad = reader.GetBoolean();
                var playerKeyBinds = new PlayerKeyBinds(displayForMouse: displayforMouse, displayForGamePad: displayforGamePad, canBeNull: false);

                // Steps over the array's property name and its StartArray, leaving the reader on
                // the first slot.
                reader.Read();
                reader.Read();
                reader.Read();

                var keys = new List<Keys?>();
                var mouseButtons = new List<MouseButtons?>();
                for (var i = 0; i < 3; i++)
                {
                    // A token that is not a number, such as null, counts as 0, which means an
                    // unbound slot. Each pass ends with a Read, so after three passes the reader
                    // rests on EndArray.
                    int keycode = reader.TokenType == JsonTokenType.Number ? reader.GetInt32() : 0;

                    // The sign picks the device: negative numbers become MouseButtons and positive
                    // ones Keys. For a slot written by Write to read back the same, MouseButtons
                    // values must be below zero and Keys values above it.
                    if (keycode < 0) // mouse
                    {
                        keys.Add(null);
                        mouseButtons.Add((MouseButtons)keycode);
                    }
                    else if (keycode == 0)
                    {
                        keys.Add(null);
                        mouseButtons.Add(null);
                    }
                    else // Key
                    {
                        keys.Add((Keys)keycode);
                        mouseButtons.Add(null);
                    }

                    reader.Read();
                }

                // From the first array's EndArray, steps over the second array's name and its
                // StartArray onto its first slot.
                reader.Read();
                reader.Read();
                reader.Read();
                var buttons = new List<Buttons?>();
                for (int i = 0; i < 3; i++)
                {
                    // Null reads back as an unbound slot and 0 as Buttons.None, as Write writes them.
                    buttons.Add(reader.TokenType == JsonTokenType.Number ? (Buttons)reader.GetInt32() : null);

                    reader.Read();
                }

                // Leaves the reader on the object's EndObject, where the serializer expects it.
                reader.Read();

                // Assign data
                playerKeyBinds.Keys = keys.ToArray();
                playerKeyBinds.MouseButtons = mouseButtons.ToArray();
                playerKeyBinds.Buttons = buttons.ToArray();
                return playerKeyBinds;
            }
            catch (Exception e)
            {
                // Malformed or reordered input ends up here: the exception is written to the
                // console and null is returned instead of being rethrown.
                Console.WriteLine(e);
                return null;
            }
        }

        /// <summary>
        /// Writes slots 0 to 2 only, so Keys, MouseButtons and Buttons must each hold at least
        /// three entries.
        /// </summary>
        public override void Write(Utf8JsonWriter writer, PlayerKeyBinds value, JsonSerializerOptions options)
        {
            writer.WriteStartObject();
            writer.WriteBoolean("DisplayForMouse", value.DisplayForMouse);
            writer.WriteBoolean("DisplayForGamePad", value.DisplayForGamePad);

            writer.WriteStartArray(KeyboardMouseNameField);
            for (int i = 0; i < 3; i++)
            {
                var mb = value.MouseButtons[i];
                var key = value.Keys[i];
                // A slot holding neither binding is written as null and a slot holding one as its
                // int value; a slot holding both cannot be represented, so it throws.
                if (!mb .HasValue && !key.HasValue)
                {
                    writer.WriteNullValue();
                }
                else if (mb.HasValue && !key.HasValue)
                {
                    writer.WriteNumberValue((int)(mb.Value));
                }
                else if (!mb.HasValue && key.HasValue)
                {
                    writer.WriteNumberValue((int)(key.Value));
                }
                else
                {
                    throw new PlayerKeyBindsConverterException("MouseButton and Key are defined on the same KeyBind slot");
                }
            }

            writer.WriteEndArray();

            writer.WriteStartArray(HandControllerNameField);
            for (int i = 0; i < 3; i++)
            {
                var button = value.Buttons[i];
                if (!button.HasValue)
                {
                    writer.WriteNullValue();
                }
                else
                {
                    writer.WriteNumberValue((int)button.Value);
                }
            }

            writer.WriteEndArray();

            writer.WriteEndObject();
            writer.Flush();
        }
    }
}
