#define RELEASE

namespace Shared.Text;

/// <summary>
/// Equality and hashing use only Id, with ordinal string comparison. A null Id hashes to 0, and two
/// default values are equal.
/// </summary>
public struct StringId : IEquatable<StringId>
{
    public string? Id;

    public StringId()
    {
        Id = null;
    }
    public StringId(string id)
    {
        Id = null;
        Id = id;
    }

    /// <summary>
    /// Lets a plain key string be passed wherever a StringId is expected.
    /// </summary>
    public static implicit operator StringId(string id)
    {
        return new StringId { Id = id };
    }

    public static StringId From(string id)
    {
        return new StringId(id);
    }

    public static bool operator ==(StringId obj1, StringId obj2)
    {
        return obj1.Id == obj2.Id;
    }
    
    public static bool operator !=(StringId obj1, StringId obj2)
    {
        return obj1.Id != obj2.Id;
    }

    public bool Equals(StringId other)
    {
        return Id == other.Id;
    }

    public override bool Equals(object? obj)
    {
        return obj is StringId other && Equals(other);
    }

    public override int GetHashCode()
    {
        return Id?.GetHashCode() ?? 0;
    }

    public static readonly StringId Error = new()
    {
        Id = "Ui_Error",
    };
}

public static class StringIdExtensions
{
    public static StringId AsStringId(this string id)
    {
        return id;
    }
}
