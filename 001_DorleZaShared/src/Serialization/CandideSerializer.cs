using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Text;
using DorleZa.Shared.Storage;

namespace DorleZa.Shared.Serialization;

/// <summary>
///  Used to serialize data using a <see cref="CandideReflection"/>, initialized like:
///     <example>
///         <code>
/// // Save a file:
/// var serializer = new CandideSerializer();
/// serializer.Serialize(CandideReflection.Instance, stream, data);
/// stream.Dispose();
/// </code>
///     </example>
/// </summary>
public class CandideSerializer
{
    public readonly Dictionary<string, int> StringMap = new();
    private readonly List<string> _stringMapKeys = new();
    private readonly List<int> _stringMapValues = new();
    
    /// <summary>
    /// Ids start at 1 because 0 stands for a null string.
    /// </summary>
    private int _nextId = 1;

    public int GetStringId(string identifier)
    {
        if (identifier is null) return 0;
        
        if (StringMap.TryGetValue(identifier, out var id))
        {
            return id;
        }

        id = _nextId;
        _nextId++;
        
        StringMap.Add(identifier, id);
        return id;
    }

    public readonly SerializationProperties Properties = new();
    /// <summary>
    /// Locked as a whole, so one instance serializes one graph at a time. The objects written, by
    /// reference: two equal objects (records) are each written.
    /// </summary>
    public readonly HashSet<object> Visited = new(ReferenceEqualityComparer.Instance);

    #region Writing
    
     /// <summary>
     /// Serialize an object into a stream.
     /// Remember to not dispose the stream until all the objects were written, otherwise the writer won't be able to
     /// continue writing, then follow with disposing the stream.
     /// </summary>
     /// <param name="reflection">The reflection instance to use.</param>
     /// <param name="stream">The stream.</param>
     /// <param name="source">The object to write.</param>
     /// <param name="leaveOpen">Whether to leave the stream open after disposing the writer.</param>
     /// <typeparam name="T">The root type that will be serialized and stored as "generic type".</typeparam>
     /// <returns>The writer, to be disposed when finished writing.</returns>
     public IDisposable Serialize<T>(CandideReflection reflection, Stream stream, T source, bool leaveOpen)
    {
        var writer = new ExtendedBinaryWriter(stream, Encoding.UTF8, leaveOpen);
        Serialize(reflection, writer, source);
        return writer;
    }
    
    /// <summary>
    /// Serialize an object into a stream.
    /// </summary>
    /// <param name="reflection">The reflection instance to use.</param>
    /// <param name="stream">The stream.</param>
    /// <param name="source">The object to write.</param>
    /// <typeparam name="T">The root type that will be serialized and stored as "generic type".</typeparam>
    public void Serialize<T>(CandideReflection reflection, Stream stream, T source)
    {
        using var writer = new ExtendedBinaryWriter(stream, Encoding.UTF8, false);
        Serialize(reflection, writer, source);
    }
    
    /// <summary>
    /// Serialize an object into a stream.
    /// </summary>
    /// <param name="reflection">The reflection instance to use.</param>
    /// <param name="writer">The extended binary writer.</param>
    /// <param name="source">The object to write.</param>
    /// <typeparam name="T">The root type that will be serialized and stored as "generic type".</typeparam>
    public void Serialize<T>(CandideReflection reflection, ExtendedBinaryWriter writer, T source)
    {
        // The string table and visited set are per call, so every stream carries its own ids.
        lock (Visited)
        {
            Visited.Clear();
            StringMap.Clear();
            _nextId = 1;

            if (source == null)
            {
                // A null root writes the no-string-table header and type code 0.
                writer.Write(0x626563u);
                writer.Write((byte) 0);
                return;
            }

            // if there's a static type, write it too.
            var staticType = typeof(T);

            // write everything else to a separated stream to a separate buffer that we will merge at the end, because we don't know before yet all the strings we will write, and we write strings from left to right.
            using var memoryStream = new MemoryStream();
            using var memoryWriter = new ExtendedBinaryWriter(memoryStream);

            var typeHandler = reflection.GetTypeHandler(staticType);

            WriteTypeCode(reflection, memoryWriter, typeHandler, staticType);
            typeHandler.Serialize(reflection, this, memoryWriter, source);

            // write the string table
            if (StringMap.Count > 0)
            {
                writer.Write(0x1626563u);
                var compactStrings = Properties.CompactStrings;
                // The table itself is written with compact strings off; writing strings by id
                // inside the id table would be circular.
                Properties.CompactStrings = false;
                _stringMapKeys.Clear();
                _stringMapValues.Clear();
                foreach (var (key, value) in StringMap)
                {
                    _stringMapKeys.Add(key);
                    _stringMapValues.Add(value);
                }
                // Keys are sorted by id so that position i holds id i + 1, which the reader relies
                // on when it shifts the table by one.
                MemoryExtensions.Sort(CollectionsMarshal.AsSpan(_stringMapValues), CollectionsMarshal.AsSpan(_stringMapKeys));
                reflection.Serializers[CandideFormat.Array]
                    .Write(reflection, this, writer, _stringMapKeys);
                Properties.CompactStrings = compactStrings;
            }
            else
            {
                writer.Write(0x626563u);
            }

            // A MemoryStream made with its default constructor exposes its buffer; the segment
            // covers only the bytes written.
            memoryStream.TryGetBuffer(out var memoryBuffer);

            writer.Write(memoryBuffer);
            writer.Flush();
        }
    }
    
    public byte GetTypeCode(CandideReflection reflection, ITypeHandler typeHandler, System.Type type)
    {
        return typeHandler.GetTypeCode(reflection, Properties, type);
    }

    public void WriteTypeCode(CandideReflection reflection, ExtendedBinaryWriter writer, ITypeHandler typeHandler, System.Type type)
    {
        writer.Write(typeHandler.GetTypeCode(reflection, Properties, type));
    }

    public void DebugWriter(ExtendedBinaryWriter writer)
    {
        var bytes = ((MemoryStream)writer.BaseStream).ToArray();
        var repr = BitConverter.ToString(bytes);
    }
    
    /// <summary>
    /// Writes the bytes prefixed with their length, so a reader can skip a field without parsing
    /// it.
    /// </summary>
    public void WriteWithLengthPrefix(CandideReflection reflection, ExtendedBinaryWriter writer, Action<ExtendedBinaryWriter> write)
    {
        using var memoryStream = new MemoryStream();
        using var memoryWriter = new ExtendedBinaryWriter(memoryStream);
        write(memoryWriter);
        memoryStream.TryGetBuffer(out var memoryBuffer);
        writer.Write7BitEncodedInt(memoryBuffer.Count);
        writer.Write(memoryBuffer);
    }

    /// <summary>
    /// Writes assembly and type as string ids; 0 and 0 mark null.
    /// </summary>
    public void WriteDynamicHeader(ExtendedBinaryWriter writer, object? source)
    {
        if (source == null)
        {
            writer.Write7BitEncodedInt(0);
            writer.Write7BitEncodedInt(0);
            return;
        }

        var type = source.GetType();

        var assemblyName = type.Assembly.GetName().Name;
        if(assemblyName == null) throw new Exception("Null assembly name");
        if(type.FullName == null) throw new Exception("Null type name");
        var assemblyId = GetStringId(assemblyName);
        var typeId = GetStringId(type.FullName);
        
        writer.Write7BitEncodedInt(assemblyId);
        writer.Write7BitEncodedInt(typeId);
    }

    #endregion
}
