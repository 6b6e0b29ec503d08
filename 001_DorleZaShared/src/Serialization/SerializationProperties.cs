/*
 * Options read during writing; the serializer turns CompactStrings off while it writes its string
 * table.
 */
namespace DorleZa.Shared.Serialization;

public class SerializationProperties
{
    public bool CompactStrings = false;
}
