/*
 * Lookup over a string-to-string Dictionary through typed getters. Each getter takes a key and a
 * default value, and AddWithoutOverwrite takes another parameter set.
 */
using Microsoft.Xna.Framework;
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using DorleZa.Shared.Models;

namespace DorleZa.Shared.Helpers
{
    public interface IParameters
    {
        Dictionary<string, string> Dictionary { get; }

        int GetInt(string key, int def = 0);

        float GetFloat(string key, float def = 0);

        double GetDouble(string key, double def = 0);

        bool GetBool(string key, bool def = false);

        /// <summary>
        /// Tells nullable analysis that the result is non-null whenever a non-null default is
        /// passed.
        /// </summary>
        [return: NotNullIfNotNull("def")]
        string GetString(string key, string def = null);

        string GetStringNullIfEmpty(string key, string def = null);

        T GetEnum<T>(string key, T def = default) where T : struct, Enum;

        /// <summary>
        /// Unlike the other getters, the Guid default is required.
        /// </summary>
        Guid GetGuid(string key, Guid def);

        Vector3 GetVector3(string key, Vector3 def = default);

        void AddWithoutOverwrite(IParameters parameters);
    }
}
