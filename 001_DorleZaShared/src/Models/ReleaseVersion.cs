/*
 * Holds a four-part version number as value fields, with field-by-field equality, hashing
 * consistent with it, and two text forms.
 */
namespace DorleZa.Shared.Models
{
    public struct ReleaseVersion
    {
        public uint Release;
        public uint Major;
        public uint Minor;
        public uint Patch;
                
        public ReleaseVersion(uint release, uint major, uint minor, uint patch)
        {
            Release = release;
            Major = major;
            Minor = minor;
            Patch = patch;
        }

        /// <summary>
        /// Equal only when the other object is a boxed ReleaseVersion with all four parts matching;
        /// any other type gives false.
        /// </summary>
        public override bool Equals(object? obj)
        {
            return obj is ReleaseVersion version &&
                   Patch == version.Patch &&
                   Minor == version.Minor &&
                   Major == version.Major &&
                   Release == version.Release;
        }

        public override int GetHashCode()
        {
            return System.HashCode.Combine(Release, Major, Minor, Patch);
        }

        /// <summary>
        /// Compares the same four parts as Equals, so both ways of testing agree.
        /// </summary>
        public static bool operator ==(ReleaseVersion left, ReleaseVersion right)
        {
            return left.Patch == right.Patch &&
                left.Minor == right.Minor &&
                left.Major == right.Major &&
                left.Release == right.Release;
        }

        public static bool operator !=(ReleaseVersion left, ReleaseVersion right)
        {
            return !(left == right);
        }

        /// <summary>
        /// Separates the patch with an underscore, so (1, 2, 3, 4) prints as 1.2.3_4.
        /// </summary>
        public override string ToString()
        {
            return $"{Release}.{Major}.{Minor}_{Patch}";
        }

        /// <summary>
        /// Dotted form of the same value: (1, 2, 3, 4) gives 1.2.3.4.
        /// </summary>
        public readonly string GetStandardString()
        {
            return $"{Release}.{Major}.{Minor}.{Patch}";
        }
    }
}
