/*
 * Holds a shader entry: its identifier, on/off flag and optional name.
 */
using System;

namespace DorleZa.Shared.Models
{
    public class Shader
    {
        public Guid Guid;
        public bool Enabled;
        public string? Name = null;
    }
}
