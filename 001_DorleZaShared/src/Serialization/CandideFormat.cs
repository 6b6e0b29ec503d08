namespace DorleZa.Shared.Serialization;

/// <summary>
/// Provides constants defining the format structure and header information
/// for the Candide file format. This format is used for storing and
/// transmitting structured data efficiently, supporting multiple data types
/// and complex object interactions.
/// </summary>
public static class CandideFormat
{
    /// <summary>
    /// The standard Candide header that identifies Candide-formatted data.
    /// This magical number at the start of a file/stream indicates it contains
    /// data in the Candide format.
    /// </summary>
    public const uint Header = 0x00626563;

    /// <summary>
    /// An alternative header used for data with different characteristics
    /// or to indicate specific processing requirements.
    /// </summary>
    public const uint ExtraHeader = 0x01626563;

    /// <summary>
    /// Represents a null/empty value in the Candide format.
    /// Used when no actual data is present.
    /// </summary>
    public const byte Null = 0x0;

    /// <summary>
    /// 8-bit signed integer data type (-128 to 127).
    /// </summary>
    public const byte Int8 = 0x1;

    /// <summary>
    /// 16-bit signed integer data type (-32,768 to 32,767).
    /// </summary>
    public const byte Int16 = 0x2;

    /// <summary>
    /// 32-bit signed integer data type (-2,147,483,648 to 2,147,483,647).
    /// </summary>
    public const byte Int32 = 0x3;

    /// <summary>
    /// 64-bit signed integer data type (-9,223,372,036,854,775,808 to 9,223,372,036,854,775,807).
    /// </summary>
    public const byte Int64 = 0x4;

    /// <summary>
    /// 128-bit signed integer data type.
    /// </summary>
    public const byte Int128 = 0x5;

    /// <summary>
    /// 16-bit floating point data type (half precision).
    /// </summary>
    public const byte Float16 = 0x6;

    /// <summary>
    /// 32-bit floating point data type (single precision).
    /// </summary>
    public const byte Float32 = 0x7;

    /// <summary>
    /// 64-bit floating point data type (double precision).
    /// </summary>
    public const byte Float64 = 0x8;

    /// <summary>
    /// 128-bit floating point data type (quadruple precision).
    /// </summary>
    public const byte Float128 = 0x9;

    /// <summary>
    /// Decimal floating point data type.
    /// </summary>
    public const byte Decimal = 0xa;

    /// <summary>
    /// Reserved for future use in extended floating-point formats.
    /// </summary>
    public const byte Res2 = 0xb;

    /// <summary>
    /// Reserved for future use in extended floating-point formats.
    /// </summary>
    public const byte Res3 = 0xc;

    /// <summary>
    /// Reserved for future use in extended floating-point formats.
    /// </summary>
    public const byte Res4 = 0xd;

    /// <summary>
    /// Reserved for future use in extended floating-point formats.
    /// </summary>
    public const byte Res5 = 0xe;

    /// <summary>
    /// Boolean data type (true or false).
    /// </summary>
    public const byte Bool = 0xf;

    /// <summary>
    /// Generic object type that can contain any serialized data with
    /// a full type signature. Used for standard objects with properties.
    /// </summary>
    public const byte Object = 0x10;

    /// <summary>
    /// 8-bit unsigned integer data type (0 to 255).
    /// </summary>
    public const byte UInt8 = 0x11;

    /// <summary>
    /// 16-bit unsigned integer data type (0 to 65,535).
    /// </summary>
    public const byte UInt16 = 0x12;

    /// <summary>
    /// 32-bit unsigned integer data type (0 to 4,294,967,295).
    /// </summary>
    public const byte UInt32 = 0x13;

    /// <summary>
    /// 64-bit unsigned integer data type (0 to 18,446,744,073,709,551,615).
    /// </summary>
    public const byte UInt64 = 0x14;

    /// <summary>
    /// 128-bit unsigned integer data type.
    /// </summary>
    public const byte UInt128 = 0x15;

    /// <summary>
    /// 16-bit unsigned floating point data type (not typically used in .NET).
    /// </summary>
    public const byte UFloat16 = 0x16;

    /// <summary>
    /// 32-bit unsigned floating point data type (not typically used in .NET).
    /// </summary>
    public const byte UFloat32 = 0x17;

    /// <summary>
    /// 64-bit unsigned floating point data type (not typically used in .NET).
    /// </summary>
    public const byte UFloat64 = 0x18;

    /// <summary>
    /// 128-bit unsigned floating point data type (not typically used in .NET).
    /// </summary>
    public const byte UFloat128 = 0x19;

    /// <summary>
    /// Reserved for future use in unsigned data types.
    /// </summary>
    public const byte URes1 = 0x1a;

    /// <summary>
    /// Reserved for future use in unsigned data types.
    /// </summary>
    public const byte URes2 = 0x1b;

    /// <summary>
    /// Reserved for future use in unsigned data types.
    /// </summary>
    public const byte URes3 = 0x1c;

    /// <summary>
    /// Reserved for future use in unsigned data types.
    /// </summary>
    public const byte URes4 = 0x1d;

    /// <summary>
    /// Reserved for future use in unsigned data types.
    /// </summary>
    public const byte URes5 = 0x1e;

    /// <summary>
    /// Reserved for future use in unsigned data types.
    /// </summary>
    public const byte URes6 = 0x1f;

    /// <summary>
    /// Optimized object type that uses type references instead of full
    /// type signatures. Provides better compression for known object types.
    /// </summary>
    public const byte CompactObject = 0x20;

    /// <summary>
    /// String data type with length prefix.
    /// </summary>
    public const byte String = 0x21;

    /// <summary>
    /// Compact string data type optimized for short strings.
    /// </summary>
    public const byte CompactString = 0x22;

    /// <summary>
    /// DateTime data type (64-bit representation of date and time).
    /// </summary>
    public const byte DateTime = 0x23;

    /// <summary>
    /// TimeSpan data type (64-bit representation of a time interval).
    /// </summary>
    public const byte TimeSpan = 0x24;

    /// <summary>
    /// Guid data type (128-bit unique identifier).
    /// </summary>
    public const byte Guid = 0x25;

    /// <summary>
    /// Nullable enum type that preserves both the enum type and its value.
    /// </summary>
    public const byte NullableEnum = 0x26;

    /// <summary>
    /// Reserved for future use.
    /// </summary>
    public const byte S6 = 0x27;

    /// <summary>
    /// Reserved for future use.
    /// </summary>
    public const byte S7 = 0x28;

    /// <summary>
    /// Reserved for future use.
    /// </summary>
    public const byte S8 = 0x29;

    /// <summary>
    /// Reserved for future use.
    /// </summary>
    public const byte S9 = 0x2a;

    /// <summary>
    /// Reserved for future use.
    /// </summary>
    public const byte S10 = 0x2b;

    /// <summary>
    /// Reserved for future use.
    /// </summary>
    public const byte S11 = 0x2c;

    /// <summary>
    /// Reserved for future use.
    /// </summary>
    public const byte S12 = 0x2d;

    /// <summary>
    /// Reserved for future use.
    /// </summary>
    public const byte S13 = 0x2e;

    /// <summary>
    /// Reserved for future use.
    /// </summary>
    public const byte S14 = 0x2f;

    /// <summary>
    /// Interface or abstract type reference.
    /// </summary>
    public const byte Interface = 0x30;

    /// <summary>
    /// Array data type (single-dimensional).
    /// </summary>
    public const byte Array = 0x31;

    /// <summary>
    /// BitArray collection type optimized for bit storage.
    /// </summary>
    public const byte BitArray = 0x32;

    /// <summary>
    /// Dictionary collection type with key-value pairs.
    /// </summary>
    public const byte Dictionary = 0x33;

    /// <summary>
    /// Multi-dimensional array data type.
    /// </summary>
    public const byte MultiDimensionalArray = 0x34;

    /// <summary>
    /// Reserved for future use.
    /// </summary>
    public const byte Se = 0x35;

    /// <summary>
    /// Reserved for future use.
    /// </summary>
    public const byte Sf = 0x36;

    /// <summary>
    /// Reserved for future use.
    /// </summary>
    public const byte Sg = 0x37;

    /// <summary>
    /// Reserved for future use.
    /// </summary>
    public const byte Sh = 0x38;

    /// <summary>
    /// Reserved for future use.
    /// </summary>
    public const byte Si = 0x39;

    /// <summary>
    /// Reserved for future use.
    /// </summary>
    public const byte Sj = 0x3a;

    /// <summary>
    /// Reserved for future use.
    /// </summary>
    public const byte Sk = 0x3b;

    /// <summary>
    /// Reserved for future use.
    /// </summary>
    public const byte Sl = 0x3c;

    /// <summary>
    /// Reserved for future use.
    /// </summary>
    public const byte Sm = 0x3d;

    /// <summary>
    /// Reserved for future use.
    /// </summary>
    public const byte Sn = 0x3e;

    /// <summary>
    /// Reserved for future use.
    /// </summary>
    public const byte So = 0x3f;

    /// <summary>
    /// Matrix graphics type (MonoGame-specific).
    /// </summary>
    public const byte Matrix = 0x40;

    /// <summary>
    /// Color graphics type (MonoGame-specific).
    /// </summary>
    public const byte Color = 0x41;

    /// <summary>
    /// 2D vector graphics type (MonoGame-specific).
    /// </summary>
    public const byte Vector2 = 0x42;

    /// <summary>
    /// 3D vector graphics type (MonoGame-specific).
    /// </summary>
    public const byte Vector3 = 0x43;

    /// <summary>
    /// 4D vector graphics type (MonoGame-specific).
    /// </summary>
    public const byte Vector4 = 0x44;

    /// <summary>
    /// Point graphics type (MonoGame-specific).
    /// </summary>
    public const byte Point = 0x45;

    /// <summary>
    /// GameTime timing type (MonoGame-specific).
    /// </summary>
    public const byte GameTime = 0x46;

    /// <summary>
    /// Texture2D graphics resource type (MonoGame-specific).
    /// </summary>
    public const byte Texture2D = 0x47;

    /// <summary>
    /// Reserved for future MonoGame-specific types.
    /// </summary>
    public const byte MgR2 = 0x48;

    /// <summary>
    /// Reserved for future MonoGame-specific types.
    /// </summary>
    public const byte MgR3 = 0x49;

    /// <summary>
    /// Reserved for future MonoGame-specific types.
    /// </summary>
    public const byte MgR4 = 0x4a;

    /// <summary>
    /// Reserved for future MonoGame-specific types.
    /// </summary>
    public const byte MgR5 = 0x4b;

    /// <summary>
    /// Reserved for future MonoGame-specific types.
    /// </summary>
    public const byte MgR6 = 0x4c;

    /// <summary>
    /// Reserved for future MonoGame-specific types.
    /// </summary>
    public const byte MgR7 = 0x4d;

    /// <summary>
    /// Reserved for future MonoGame-specific types.
    /// </summary>
    public const byte MgR8 = 0x4e;

    /// <summary>
    /// Reserved for future MonoGame-specific types.
    /// </summary>
    public const byte MgR9 = 0x4f;

    /// <summary>
    /// Dynamic type that can represent various runtime types.
    /// </summary>
    public const byte Dynamic = 0x50;

    /// <summary>
    /// IsRelease version
    /// </summary>
    public const byte ReleaseVersion = 0x51;

    // Custom types can be defined here for specific application needs
    /// <summary>
    /// Custom type 0 for application-specific use.
    /// </summary>
    public const byte Custom0 = 0x80;

    /// <summary>
    /// Custom type 1 for application-specific use.
    /// </summary>
    public const byte Custom1 = 0x81;

    /// <summary>
    /// Custom type 2 for application-specific use.
    /// </summary>
    public const byte Custom2 = 0x82;
}
