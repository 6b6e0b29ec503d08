using System.Text.RegularExpressions;

namespace DorleZa.Shared.Helpers {
    public static class IllegalCharacters {
        /// <summary>
        /// Letters, Digits, underscore, hyphen, and spaces are allowed.
        /// </summary>
        public static readonly Regex DefaultAllowed = new("[^a-z A-Z 0-9_-]");
    }
}
