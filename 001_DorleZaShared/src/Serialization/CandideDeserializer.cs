/*
 * Reads a binary stream written by CandideSerializer back into an object graph. Deserialize checks
 * a four-byte header, loads the optional string table into Strings, then reads one type code and
 * hands control to the serializer registered for that code in the CandideReflection, which reads
 * the rest through this instance's Reader. Strings, ExtraData and NextFieldPosition are state
 * shared with the serializers and handlers during a run, and Clear resets them so the instance can
 * be reused.
 */
using System.Text;
using DorleZa.Shared.Helpers;
using DorleZa.Shared.Models;
using DorleZa.Shared.Models.SpritesAnimationCollections;
using DorleZa.Shared.Serialization.Attributes;
using DorleZa.Shared.Storage;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace DorleZa.Shared.Serialization;

/// <summary>
/// Used to deserialize data using a <see cref="CandideReflection"/>, initialized like:
///     <example>
///         <code>
/// var deserializer = new CandideDeserializer(graphics, content);
/// var data = deserializer.Deserialize{T}(CandideReflection.Instance, stream);
/// return data;
/// </code>
///     </example>
/// </summary>
public class CandideDeserializer
{
    #region Properties
    
    /// <summary>
    /// Replaced at the start of each Deserialize call; serializers and handlers read the stream
    /// through this field.
    /// </summary>
    public ExtendedBinaryReader? Reader = null;
    public readonly GraphicsDevice Graphics;
    public readonly ContentManager Content;
    /// <summary>
    /// Entry i holds string id i, and index 0 stays null, matching the serializer, which hands out
    /// ids from 1 and uses 0 for a null string.
    /// </summary>
    public string[]? Strings = null;

    /// <summary>
    /// Keys are compared with their own equality, not by reference, so two equal objects share one
    /// entry.
    /// </summary>
    public readonly Dictionary<object, object> ExtraData = new();
    #endregion

    public CandideDeserializer(GraphicsDevice graphics, ContentManager content)
    {
        Graphics = graphics;
        Content = content;
    }
        
    #region Deserializing Interface
    
    public T Deserialize<T>(CandideReflection reflection, Stream stream, bool leaveOpen = false)
    {
        return (T) Deserialize(reflection, stream, typeof(T), leaveOpen);
    }
        
    /// <summary>
    /// The reader is disposed on return; leaveOpen decides whether disposing it also closes the
    /// stream.
    /// </summary>
    public object Deserialize(CandideReflection reflection, Stream stream, System.Type targetType, bool leaveOpen = false)
    {
        using var reader = new ExtendedBinaryReader(Graphics, Content, stream, Encoding.UTF8, leaveOpen);
        return Deserialize(reflection, reader, targetType);
    }

    public T Deserialize<T>(CandideReflection reflection, ExtendedBinaryReader reader)
    {
        return (T) Deserialize(reflection, reader, typeof(T));
    }
    
    #endregion

    /// <summary>
    /// Reader is not reset here; the next Deserialize call replaces it.
    /// </summary>
    public void Clear()
    {
        ExtraData.Clear();
        Strings = null;
        NextFieldPosition = 0;
    }

    public object? Deserialize(CandideReflection reflection, ExtendedBinaryReader reader, System.Type targetType)
    {
        Reader = reader;
        var header = Reader.ReadUInt32();

        // This header means a string table precedes the payload, read as a string[] by the Array
        // serializer and shifted up by one. For example, the table ["A","B"] becomes Strings
        // [null,"A","B"], so id 2 gives "B".
        if (header == 0x1626563)
        {
            var strings = (string[]?) reflection.Serializers[CandideFormat.Array]
                .Read(reflection, this, typeof(string[]));
            Strings = new string[strings!.Length + 1];
            for (var i = 0; i < strings.Length; i++)
            {
                Strings[i + 1] = strings[i];
            }
        }
        else if (header != 0x626563)
        {
            // The four header bytes are already consumed, and null is returned rather than an
            // exception being thrown.
            WarningHelper.Warning("Read invalid start header when trying to deserialize stream.");
            return null;
        }

        // This byte is read in both valid header cases and selects the serializer for the root
        // object.
        var typeCode = Reader.ReadByte();

        var serializer = reflection.GetSerializer(typeCode);

        return serializer.Read(reflection, this, targetType);
    }

    /// <summary>
    /// Throws if no string table was read, because Strings is then null, or if the id is past the
    /// end of the table; id 0 gives null.
    /// </summary>
    public string GetStringFromId(int stringId)
    {
        return Strings![stringId];
    }

    public object? GetExtraData(object obj)
    {
        return ExtraData.TryGetValue(obj, out var target) ? target : null;
    }

    public void SetExtraData(object target, object extraData)
    {
        ExtraData[target] = extraData;
    }

    #region Chunking

    /// <summary>
    /// The stream position just past the field being read; it must be set before SkipCurrentField
    /// is called, and the seek needs a seekable stream.
    /// </summary>
    public long NextFieldPosition;

    public void SkipCurrentField()
    {
        Reader!.BaseStream.Position = NextFieldPosition;
    }

    #endregion
}
